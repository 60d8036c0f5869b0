/// <summary>
/// Creates the tutorial-quest ResourcesFactory on the first request and returns that same instance
/// afterwards; its folder string is put before each prefab name.
/// </summary>
public static class RecourcesFactoriesManager
{
    // Tutorial prefabs: Resources/TutorialQuests/<name>.
    private const string TutorialQuestsFolder = "TutorialQuests/";

    private static ResourcesFactory tutorialQuestsFactory;

    public static ResourcesFactory GetTutorialQuestsFactory()
    {
        if (tutorialQuestsFactory == null)
            tutorialQuestsFactory = new ResourcesFactory(TutorialQuestsFolder);
        return tutorialQuestsFactory;
    }
}
