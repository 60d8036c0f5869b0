/*
 * Runs the startup splash sequence and then starts loading scene 1. Each logo is revealed by
 * tweening the alpha of the antibag overlay to 0, held for Show_Logo_Time, then covered by fading
 * back to 1. After that, OnFadeOutComplete hides the logo and shows the next one, and any key or
 * click skips straight to that fade back. After the last logo it activates distributorsHolder,
 * shows the loading objects and calls LoadSceneAsync, with Update feeding progress to the slider.
 * The terms and disk-full windows reuse one message window, switching which buttons are visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleDiskUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


using PlayerPrefs = UnityEngine.PlayerPrefs;

public class H_logos : MonoBehaviour {
    float show_Logos;
    [SerializeField] private GameObject distributorsHolder = null;

    public float Show_Logo_Time = 2.5f;
    public GameObject[] loadingScreenObjects = null;
    public Slider LoadtingPbar = null;
    public GameObject[] logos = null;
    [SerializeField] GameObject[] android_logos = null;
    public H_blackScreen antibag;
    AsyncOperation loadOp = null;
    int currentLogo = 0;
    [SerializeField] float FadingSpeed_In = 0.3f;
    [SerializeField] float FadingSpeed_Out = 0.3f;
    bool allowSkip = false;
    public Transform[] emoji;
    public GameObject[] emoji_anims;

    [SerializeField] GameObject messageWindow;
    [SerializeField] Text messageTitle;
    [SerializeField] Text messageText;
    [SerializeField] Text buttonRead;
    [SerializeField] Text ButtonAccept;
    [SerializeField] Text buttonOK;
    const string IsTermsOfUseAcceptedKey = "IsTermsOfUseAccepted";
    const string agreement_url = "https://www.studio.example/terms";

    public static void ExitGame() {
        ExceptionsHandler.DisableCrashOnException();
        Application.Quit();
    }

    public static void OpenAgreementUrl() {
        Application.OpenURL(agreement_url);
    }

    /// <summary>
    /// Set up in Awake so the exception handler is in place before Start runs the splash sequence.
    /// </summary>
    private void Awake() {
        ExceptionsHandler.Init();
    }

    // Use this for initialization
    void Start() {
        // Runs once, and only in full screen: the flag in PlayerPrefs stops later launches from
        // resetting the display resolution.
        if (PlayerPrefs.GetInt("optimalResolutionSet", 0) == 0 && Screen.fullScreen) {
            int x = Display.main.systemWidth;
            int y = Display.main.systemHeight;
            Screen.SetResolution(x, y, true);
            PlayerPrefs.SetInt("optimalResolutionSet", 1);
            PlayerPrefs.Save();
        }

        if (emoji_anims != null) {
            // Random.Range with ints excludes the upper bound, so any element can be picked.
            int index = Random.Range(0, emoji_anims.Length);
            if (emoji_anims[index] != null) {
                emoji_anims[index].SetActive(true);
            }
        }

        // Element 3 is indexed directly, so emoji_anims needs at least four entries; when that
        // animation was the one chosen, its third child's image gets a random emoji sprite.
        if (emoji_anims != null && emoji_anims[3] != null && emoji != null && emoji_anims[3].activeSelf) {
            int index = Random.Range(0, emoji.Length);
            if (emoji[index] != null) {
                emoji_anims[3].transform.GetChild(2).GetComponent<Image>().sprite = emoji[index].GetComponent<Image>().sprite;
            }
        }

        H_blackScreen.singletone = antibag;
        antibag.gameObject.SetActive(true);
        // The overlay object stays active so it can be tweened, while its own component stays
        // disabled until ToMainMenu enables it.
        antibag.enabled = false;

        BeginSplashScreens();
    }

    void BeginSplashScreens() {
        Log.Out(Log.Lvl.Logo, "BeginSplashScreens()...");
        Log.Out(Log.Lvl.Logo, "Application.systemLanguage: " + Application.systemLanguage.ToString());
        allowSkip = true;
        show_Logos = Show_Logo_Time;
        // FadingSpeed_Out is a duration in seconds. The first logo is not switched on here; only
        // later logos are activated, in OnFadeOutComplete.
        LeanTween.alpha(antibag.transform as RectTransform, 0, FadingSpeed_Out).setOnComplete(OnFadeInComplete);
    }

    void OnFadeOutComplete() {
        show_Logos = Show_Logo_Time;
        logos[currentLogo].SetActive(false);
        currentLogo++;

        // After the last logo, skipping is disabled so a key press cannot start another fade.
        if (currentLogo < logos.Length) {
            logos[currentLogo].SetActive(true);
            LeanTween.alpha(antibag.transform as RectTransform, 0, FadingSpeed_Out).setOnComplete(OnFadeInComplete);
            allowSkip = true;
        } else {
            allowSkip = false;
            OnSplashScreensEnded();
        }
    }

    void OnSplashScreensEnded() {
        CheckTermsOfUseAccepted();
    }

    void OnFadeInComplete() {
        // Holds the visible logo for show_Logos seconds, 2.5 by default, before covering it again.
        LeanTween.alpha(antibag.transform as RectTransform, 1, FadingSpeed_In).setDelay(show_Logos).setOnComplete(OnFadeOutComplete);
    }

    void ToMainMenu() {
        Log.Out(Log.Lvl.Logo, "ToMainMenu");
        if (loadingScreenObjects != null) {
            foreach (GameObject go in loadingScreenObjects) {
                if (go != null) {
                    go.SetActive(true);
                }
            }
        }

        antibag.enabled = true;
        LoadGame();
    }

    void LoadGame() {
        Log.Out(Log.Lvl.Logo, "LoadGame");
        // Prevents a second LoadSceneAsync if ToMainMenu is reached twice.
        if (loadOp != null) {
            return;
        }
        Log.Out(Log.Lvl.Logo, "SceneManager.LoadSceneAsync(1)");
        loadOp = SceneManager.LoadSceneAsync(1);
    }

    // Update is called once per frame
    void Update() {
        if (loadOp != null && !loadOp.isDone) {
            LoadtingPbar.value = loadOp.progress;
        }

        if (allowSkip) {
            if (Input.anyKey || Input.GetMouseButtonDown(0)) {
                // cancelAll stops every active LeanTween, not only this overlay's. The fade to
                // black then advances through OnFadeOutComplete, the same path a normal ending
                // takes.
                LeanTween.cancelAll();
                LeanTween.alpha(antibag.transform as RectTransform, 1, FadingSpeed_In).setOnComplete(OnFadeOutComplete);
                allowSkip = false;
            }
        }
    }

    /// <summary>
    /// Logs the build version only while it is not loaded yet, then reports the loaded state.
    /// </summary>
    bool OBB_IsReady() {
        if (!BuildVersionHolder.IsLoaded()) {
            string buildVersion = BuildVersionHolder.GetBuildVersion();
            Log.OutDebug(Log.Lvl.Logo,
                "OBB_IsReady()... GetBuildVersion(): " + buildVersion + "\n" +
                "BuildVersionHolder.IsLoaded():" + BuildVersionHolder.IsLoaded().ToString()
            );
        }
        return BuildVersionHolder.IsLoaded();
    }

    const int ignoreCounterMaxMessageDiskFull = 5;
    int ignoreCounterMessageDiskFull = 5;

    /// <summary>
    /// Polls every half second in real time, so a zero time scale does not stall it. Then it loads
    /// languages, fills the terms texts and shows only the Read and Accept buttons.
    /// </summary>
    IEnumerator WaitAndShowTerms() {
        while (!OBB_IsReady()) {
            yield return new WaitForSecondsRealtime(0.5f);
        }
        Log.Out(Log.Lvl.Logo, "Showing terms");
        H_Localization.LoadLanguages(false);
        H_Localization.SetLang(SaveDataSettings.SelectLanguage());
        messageTitle.text = H_Localization.GetTextLang("terms_of_use_title", "");
        messageText.text = H_Localization.GetTextLang("terms_of_use_text", "");
        buttonRead.text = H_Localization.GetTextLang("read", "");
        ButtonAccept.text = H_Localization.GetTextLang("accept", "");
        buttonOK.transform.parent.gameObject.SetActive(false);
        buttonRead.transform.parent.gameObject.SetActive(true);
        ButtonAccept.transform.parent.gameObject.SetActive(true);
        messageWindow.SetActive(true);
    }

    void CheckTermsOfUseAccepted() {
        // Goes straight to the menu load after activating distributorsHolder.
        distributorsHolder.SetActive(true);
        ToMainMenu();
    }

    public void OnTermsOfUseReadClick() {
        OpenAgreementUrl();
    }

    public void OnTermsOfUseAcceptClick() {
        distributorsHolder.SetActive(true);
        // App_First_Start flips from 0 to 1 on the first acceptance only, so the analytics
        // first-start event is sent once per set of saved preferences.
        int counter = PlayerPrefs.GetInt("App_First_Start", 0);
        if(PlayerPrefs.GetInt("App_First_Start",0) == 0)
        {
            PlayerPrefs.SetInt("App_First_Start",1);
            PlayerPrefs.Save();
            Analytics.singletone.EventAppFirstStart();
        }
        messageWindow.SetActive(false);
        PlayerPrefsExtra.SetBool(IsTermsOfUseAcceptedKey, true);
        ToMainMenu();
    }

    /// <summary>
    /// Megabytes, matching the unit in the CheckFreeSpaceForOBB log message.
    /// </summary>
    const int needFreeSpace = 220;

    static bool needShowMessageDiskFull = false;
    bool showedMessageDiskFull = false;

    public void OnDiskFullOkClick() {
    }

    /// <summary>
    /// Uses the same window as the terms, but with only the OK button shown.
    /// </summary>
    void ShowDiskFullMessage() {
        Log.Out(Log.Lvl.Logo, "Showing terms");
        H_Localization.LoadLanguages(false);
        H_Localization.SetLang(SaveDataSettings.SelectLanguage());
        messageTitle.text = H_Localization.GetTextLang("Loading", "");
        messageText.text = H_Localization.GetTextLang("disk_full_obb", "");
        buttonOK.text = H_Localization.GetTextLang("OK", "");
        buttonOK.transform.parent.gameObject.SetActive(true);
        buttonRead.transform.parent.gameObject.SetActive(false);
        ButtonAccept.transform.parent.gameObject.SetActive(false);
        messageWindow.SetActive(true);
    }

    bool CheckFreeSpaceForOBB() {
        // Checks free space on the C: drive; below 220 MB it logs an error, raises the static
        // needShowMessageDiskFull flag and returns false.
        int freeSpace = DiskUtils.CheckAvailableSpace("C:/");
        if(freeSpace<needFreeSpace) {
            Debug.LogError("AvailableSpace: "+freeSpace+"Mb, need "+ needFreeSpace+"Mb for download OBB");
            needShowMessageDiskFull = true;
            return false;
        }
        return true;
    }
}
