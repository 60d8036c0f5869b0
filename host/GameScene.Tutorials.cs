// The academy tutorials' part of the game scene: the prefabs Resources/TutorialQuests/<name> with the HUD buttons each tutorial locks
// and highlights, the lesson's blue area, and the additive scenes of the tutorials' own seas.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class GameScene
{
    // The additive scenes the tutorials load for their own sea (TutorialQuest1: the academy's sea, TutorialQuest8: the fight's).
    const int AcademySeaIndex = 2, TutorialFightSeaIndex = 3;
    const string AcademySea = "AcademySea", TutorialFightSea = "TutorialFightSea";
    static bool tutorialScenesRegistered;

    static partial void WireTutorials(GameObject canvas)
    {
        if (!tutorialScenesRegistered)
        {
            SceneManager.Register(AcademySeaIndex, AcademySea, () => BuildTutorialSea(AcademySea));
            SceneManager.Register(TutorialFightSeaIndex, TutorialFightSea, () => BuildTutorialSea(TutorialFightSea));
            tutorialScenesRegistered = true;
        }

        NEW_UI_aditional ui = Find<NEW_UI_aditional>();
        ConfigPanel config = Find<ConfigPanel>();
        GameObject hud = ui.gameObject;

        // The academy's lessons in the office: each lesson's button marks the lesson to take next (child 3, hidden on all but the first).
        foreach (Button lesson in Find<QWEST_window>().qwests_buttons)
        {
            Scenes.Child(lesson.gameObject, "Icon", typeof(Image));
            Scenes.Child(lesson.gameObject, "NextLesson", typeof(Image));
        }

        // The pointing hand of the highlight.
        Scenes.Child(ui.highlightInterface.ButtonHighlight, "Hand", typeof(Image), typeof(Tutorial_Animation));

        // The HUD buttons that had no component of their own: sails (opens the speed panel), ammunition, shoot, network.
        Button sails = UiButton(hud, "BtnSails");
        Scenes.Child(sails.gameObject, "Icon", typeof(Image));
        NewControlling controls = Find<NewControlling>();
        sails.onClick.AddPersistentListener(controls.Toggle_Speed);
        // The captain's button of the config bar opens the skill book (the button the skills lesson waits for).
        config.buttonsCONFIG[1].GetComponent<Button>().onClick.AddPersistentListener(config.CallHeroXP);
        Button ammunition = UiButton(hud, "BtnChooseAmmunition");
        Button shoot = UiButton(hud, "BtnShoot");
        Button network = UiButton(hud, "BtnNetwork");
        Button networkRegion = UiButton(hud, "BtnNetworkRegion");

        foreach (System.Type type in new[] { typeof(TutorialQuest0), typeof(TutorialQuest1), typeof(TutorialQuest8), typeof(TutorialQuest10) })
        {
            var go = new GameObject(type.Name, type);
            AbstractQuest quest = go.GetComponent<AbstractQuest>();
            WireQuestButtons(quest, ui, config, sails, ammunition, shoot, network, networkRegion);
            if (quest is TutorialQuest1)
            {
                SceneFile.Set(quest, "additionalScene", AcademySea);
                SceneFile.Set(quest, "questSprites", Assets<Sprite>("Quest1Sprite", 3));
                SceneFile.Set(quest, "areaPrefab", Prefab(new GameObject("BlueArea", typeof(MeshRenderer))));
            }
            if (quest is TutorialQuest8)
                SceneFile.Set(quest, "additionalScene", TutorialFightSea);
            Resources.Provide("TutorialQuests/" + type.Name, go);
        }

        // Tutorial 9 is launched once a phase: the low offer, the purchase, the high offer, the sale.
        foreach (TutorialQuest9.QuestPhase phase in new[] { TutorialQuest9.QuestPhase.ShowLowOffer, TutorialQuest9.QuestPhase.WaitForPlayerBuyGoods,
            TutorialQuest9.QuestPhase.ShowHighOffer, TutorialQuest9.QuestPhase.WaitForPlayerSellGoods })
        {
            var go = new GameObject("TutorialQuest9_" + phase);
            TutorialQuest9 quest = go.AddComponent<TutorialQuest9>();
            WireQuestButtons(quest, ui, config, sails, ammunition, shoot, network, networkRegion);
            quest.questPhase = phase;
            quest.lowOfferImage = new Sprite { name = "LowOffer" };
            quest.highOfferImage = new Sprite { name = "HighOffer" };
            SceneFile.Set(quest, "shopHighlightMaterial", new Material { name = "ShopHighlight" });
            Resources.Provide("TutorialQuests/" + (phase == TutorialQuest9.QuestPhase.ShowLowOffer ? "TutorialQuest9" : go.name), go);
        }
    }

    static void WireQuestButtons(AbstractQuest quest, NEW_UI_aditional ui, ConfigPanel config, Button sails, Button ammunition, Button shoot,
        Button network, Button networkRegion)
    {
        quest.btnSails = sails;
        quest.btnSpeedUP = Find<ButtonSpeedUpDown>().GetComponent<Button>();
        quest.btnHelpMobile = ui.transform.Find("HelpButtonMobile").GetComponent<Button>();
        quest.btnFractionChange = ButtonOf(ui.transform.Find("FractionButton").gameObject);
        quest.btnSwitchToMap = ui.UI_SwitchToMap.GetComponent<Button>();
        quest.btnSwitchToWorld = ButtonOf(ui.UI_SwitchToWorld);
        quest.btnJournal = ui.UI_journBtn.GetComponent<Button>();
        quest.btnChooseAmmunition = ammunition;
        quest.btnBack = config.BackBtn.transform.Find("Button").GetComponent<Button>();
        quest.btnBackMobile = config.BackBtnMobile;
        quest.btnPause = ui.PauseBt.GetComponent<Button>();
        quest.btnNetwork = network;
        quest.btnNetworkRegion = networkRegion;
        quest.btnXP_captain = config.buttonsCONFIG[1].GetComponent<Button>();
        quest.btnArtefact0 = Find<NewControlling>().Artefact_ICON[0].GetComponent<Button>();
        quest.btnShoot = shoot;
    }

    static Button ButtonOf(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button == null) button = go.AddComponent<Button>();
        return button;
    }

    // A tutorial's sea: an island off the ship's start, in its own scene.
    static void BuildTutorialSea(string name)
    {
        var root = new GameObject(name);
        GameObject island = Scenes.Child(root, "Island", typeof(MeshRenderer));
        island.transform.position = new Vector3(-0.5f, 0f, -0.5f);
    }
}
