/*
 * Opens and closes the main menu, pausing through H_Core.Pause while it is open; Update keeps
 * UnderMainMenu equal to whether Menu is shown.
 */
using UnityEngine;

public class H_Menu : MonoBehaviour
{
    public static H_Menu singletone;
    public static bool UnderMainMenu;

    public GameObject Menu;
    public GameObject Profile;

    private void Awake()
    {
        singletone = this;
    }

    private void Update()
    {
        UnderMainMenu = Menu != null && Menu.activeSelf;
    }

    public void MM_ResumeOrPause(bool pause)
    {
        H_Core.Pause = pause;
    }

    public void MM_CallMenu()
    {
        Menu.SetActive(true);
        UnderMainMenu = true;
        MM_ResumeOrPause(true);
    }

    public void MM_PlayTutorial()
    {
        Menu.SetActive(false);
        UnderMainMenu = false;
        MM_ResumeOrPause(false);
        // The tutorial reset is passed to H_blackScreen.CallBlackScreen as a callback instead of
        // running at once.
        H_blackScreen.CallBlackScreen(() => H_Core.ResetTutor(true));
    }
}
