using UnityEngine;

public class ShopDialogNew : MonoBehaviour
{
    private static ShopDialogNew instance;

    public GameObject Window;

    public static BundleWindow SelectedBundle { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static bool IsShopActive()
    {
        return instance != null && instance.Window != null && instance.Window.activeSelf;
    }

    public static void Activate()
    {
        if (instance == null || instance.Window == null)
            return;
        Log.Out(Log.Lvl.ShopDialogNew, "Shop opened");
        instance.Window.SetActive(true);
    }

    public void Close()
    {
        SelectedBundle = null;
        if (Window != null)
            Window.SetActive(false);
    }

    public static void CheckClickBundleWindow(BundleWindow bundle)
    {
        SelectedBundle = bundle;
        Activate();
    }

    public static void OnBundleClick(BundleWindow bundle)
    {
        SelectedBundle = bundle;
        if (Purchaser.isBuyProcessing)
            return;
        Log.Out(Log.Lvl.Purchases, "Purchase not available: " + bundle.BundleName);
        H_Message.ShowMessage("purchase_failed", "ok");
    }
}
