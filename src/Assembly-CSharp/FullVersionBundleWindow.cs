/*
 * Full-version offer card. Buy and more-details clicks forward the card to ShopDialogNew, and
 * while enabled it listens to Application.lowMemory. A low-memory event sets the global
 * H_Core.lowMemoryDetected flag, destroys the video preview objects and asks Unity to unload
 * unused assets. The Price setter ignores its value, and WindowUpdate only clears isInitialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FullVersionBundleWindow : BundleWindow
{
    [SerializeField]
    protected Text bundleNameText;

    [SerializeField]
    protected Text moreDetailsText;

    [SerializeField]
    protected List<Text> videoText;

    [SerializeField]
    protected GameObject videoPrefab;

    [SerializeField]
    protected Text bundleText1;

    [SerializeField]
    protected Text bundleText2;

    [SerializeField]
    protected List<GameObject> videoPreview;

    [SerializeField]
    protected List<GameObject> topFullVesionText;

    public override string Price
    {
        set
        {
        }
    }

    protected override void WindowUpdate()
    {
        isInitialized = false;
    }

    private void ShowVideo(string url, string type)
    {
    }

    public override void OnButtonBuyClick()
    {
        ShopDialogNew.OnBundleClick(this);
    }

    public void OnClickMoreDetails()
    {
        ShopDialogNew.CheckClickBundleWindow(this);
    }

    public void OnClickVideoMaps()
    {
    }

    public void OnClickVideoShips()
    {
    }

    public void OnClickVideoQuests()
    {
    }

    /// <summary>
    /// When the flag is set the previews are destroyed, otherwise they are reactivated. OnLowMemory
    /// sets the flag first, so when called from there this always destroys them.
    /// </summary>
    private void ResetPreviewVideo()
    {
        if (H_Core.lowMemoryDetected)
        {
            foreach (GameObject item in videoPreview)
            {
                UnityEngine.Object.Destroy(item);
            }
        }
        else
        {
            foreach (GameObject item2 in videoPreview)
            {
                item2.SetActive(value: true);
            }
        }
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // card off the static event.
        Application.lowMemory += OnLowMemory;
    }

    private void OnDisable()
    {
        Application.lowMemory -= OnLowMemory;
    }

    private void OnLowMemory()
    {
        Log.OutDebug(Log.Lvl.std, "Low memory detected...");
        H_Core.lowMemoryDetected = true;
        ResetPreviewVideo();
        Resources.UnloadUnusedAssets();
    }
}
