using UnityEngine;

// The first tutorial, the one before the academy's lessons: started again without an event by H_Core.RunTutorial, it sets up the
// start of a new game once more (H_Core.ResetTutor, as the menu's "play tutorial") and is over when the player enters a town
// (TownDetector marks the profile's tutorial finished).
public class TutorialQuest0 : AbstractQuest
{
    private bool started;

    public override void Launch()
    {
        H_blackScreen.CallBlackScreen(() =>
        {
            H_Core.ResetTutor(true);
            started = true;
        });
    }

    private void LateUpdate()
    {
        if (started && SavesManager.Profile.tutorialFinished)
            EndQuest();
    }
}
