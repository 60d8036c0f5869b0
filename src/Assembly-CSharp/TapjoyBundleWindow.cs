/*
 * Tapjoy offer card. Its Price setter ignores its value, its WindowUpdate only clears
 * isInitialized, and its show-content click has an empty body.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TapjoyBundleWindow : BundleWindow
{
    [SerializeField]
    protected GameObject showContentButton;

    [SerializeField]
    protected Text showContentButtonText;

    [SerializeField]
    protected Text showContentButtonTextShadow;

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

    public void OnClickShowContent()
    {
    }

    /// <summary>
    /// Logs, then yields a single frame when run as a coroutine.
    /// </summary>
    private IEnumerator TryShowContent()
    {
        Log.OutDebug(Log.Lvl.ShopDialogNew, "TapjoyBundleWindow::TryShowContent");
        yield return null;
    }
}
