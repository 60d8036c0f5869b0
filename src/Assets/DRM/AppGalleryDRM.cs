#if G_STORE_HUAWEI
using UnityEngine;
using UnityEngine.UI;

public class AppGalleryDRM : MonoBehaviour
{
    [SerializeField] private GameObject messageWindow;
    [SerializeField] private Text messageTitle;
    [SerializeField] private Text messageText;

    void Start()
    {
        H_Localization.LoadLanguages(false);
        H_Localization.SetLang(SaveDataSettings.SelectLanguage());
        messageTitle.text = H_Localization.GetTextLang("app_gallery_failed_drm_title");
        messageText.text = H_Localization.GetTextLang("app_gallery_failed_drm_text");

        messageWindow.SetActive(false);
        Destroy(gameObject);
    }

    private void onCheckSuccess(string info)
    {
        Debug.Log("===> DRM onCheckSuccess_" + info);
    }

    private void onCheckFailed(string info)
    {
        Debug.Log("===> DRM onCheckFailed_" + info);
        Application.Quit();
    }

    public void Quit() => Application.Quit();
}
#endif
