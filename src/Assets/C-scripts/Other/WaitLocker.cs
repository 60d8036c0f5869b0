/*
 * Full-screen overlay that swallows clicks and shows a wait icon. Show counts down in unscaled
 * time and hides the overlay itself when the delay runs out. ShowBlack paints the background
 * black, mutes audio and stays up until Hide is called. Hide clears the overlay and restores any
 * audio that StopSound muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitLocker : SingletonMonoBehaviour<WaitLocker>
{
    [SerializeField] private Image background;
    [SerializeField] private GameObject waitIcon;
    private Color bgColor;
    private float time;
    private bool updateTime;
    private float soundVolume = 1.0f;
    private float musicVolume = 1.0f;
    private bool soundStopped = false;

    private void Start()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Start...");
        // Captures the inspector colour so Show can undo the black set by ShowBlack.
        bgColor = background.color;
    }

    public void ShowBlack()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "ShowBlack...");
        background.color = Color.black;
        background.gameObject.SetActive(true);
        waitIcon.SetActive(true);
        // With updateTime false the time never decreases, so this value only keeps Update from
        // hiding the overlay at once.
        time = 1.0f;
        updateTime = false;
        StopSound();
    }

    public void Show(float delay = 30f)
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Show...");
        background.color = bgColor;
        background.gameObject.SetActive(true);
        waitIcon.SetActive(true);
        // Counted down in Update with unscaled time, so it runs even while timeScale is 0;
        // Show(2f) hides after two real seconds.
        time = delay;
        updateTime = true;
    }

    public void StopSound()
    {
        // The flag stops a second call from saving the already-zeroed volumes. If H_Settings has
        // no instance, nothing is muted and the flag stays false.
        if (!soundStopped)
        {
            Log.OutDebug("StopSound");
            H_Settings set = H_Settings.singletone;
            if (set != null)
            {
                soundVolume = set.GetGlobalVolumeGame();
                musicVolume = set.GetGlobalVolumeMusic();
                set.SetGlobalVolumeGame(0);
                set.SetGlobalVolumeMusic(0);
                AudioListener.pause = true;
                soundStopped = true;
            }
        }
        else
        {
            Log.OutDebug("Sound already Stopped");
        }
    }

    public void RestoreSound()
    {
        if (soundStopped)
        {
            Log.OutDebug("RestoreSound");
            H_Settings set = H_Settings.singletone;
            if (set != null)
            {
                set.SetGlobalVolumeGame(soundVolume);
                set.SetGlobalVolumeMusic(musicVolume);
                AudioListener.pause = false;
                soundStopped = false;
            }
        }
        else
        {
            Log.OutDebug("Sound already Restored");
        }
    }

    public void Hide()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "Hide...");
        waitIcon.SetActive(false);
        background.gameObject.SetActive(false);
        time = 0.0f;
        updateTime = false;
        // RestoreSound does nothing when sound was not stopped, e.g. after a plain Show.
        RestoreSound();
    }

    public void OnBackgroundClick()
    {
        Log.OutDebug(Log.Lvl.WaitLocker, "OnBackgroundClick...");
        // ну а что? нечего соваться во время ожидания.
    }

    private void Update()
    {
        if (background.gameObject.activeSelf)
        {
            if (updateTime)
            {
                time -= Time.unscaledDeltaTime;
            }

            if (time <= 0.0f)
            {
                Hide();
            }
        }
    }
}
