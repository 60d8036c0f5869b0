/*
 * Promo variant of the full-version card that can close itself: the Escape key or a background
 * click destroys the card's GameObject together with backButton. Like the plain card, it
 * subscribes to Application.lowMemory while enabled; on that event it sets
 * H_Core.lowMemoryDetected, destroys the video previews and unloads unused assets. The Price
 * setter ignores its value, WindowUpdate only clears isInitialized, and the buy, more-details and
 * video handlers have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FullVersionBundleWindowPromo : BundleWindow
{
    [SerializeField]
    private GameObject topRedFlag;

    [SerializeField]
    private GameObject topYellowFlag;

    [SerializeField]
    private GameObject leftYellowFlag;

    [SerializeField]
    private GameObject rightYellowFlag;

    [SerializeField]
    private Text redFlagText;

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

    [SerializeField]
    private GameObject backButton;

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
    }

    public void OnClickMoreDetails()
    {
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

    private void Update()
    {
        // The Escape key closes the card the same way a background click does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BGOnPointerClick();
        }
    }

    /// <summary>
    /// Destroys the previews when the low-memory flag is set and reactivates them otherwise. It is
    /// called from OnLowMemory, which sets the flag first.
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
        Application.lowMemory += OnLowMemory;
    }

    private void OnDisable()
    {
        Application.lowMemory -= OnLowMemory;
    }

    private void OnLowMemory()
    {
        H_Core.lowMemoryDetected = true;
        ResetPreviewVideo();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Both objects are destroyed explicitly, so backButton is removed even if it is not a child of
    /// this card; Destroy takes effect at the end of the frame.
    /// </summary>
    public void BGOnPointerClick()
    {
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Destroy(backButton);
    }
}
