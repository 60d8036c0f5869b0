// The start: the logo scene, the first start of a new player, saving and loading.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class StartTests
{
    /// <summary>
    /// DateOutput exists only in the game scene.
    /// </summary>
    static bool InGameScene(string screen) { return screen.Contains("Canvas/NewGlobalMap/DateOutput:"); }

    [Fact]
    public void LogosShowThenTheGameSceneLoadsAndAKeySkipsALogo()
    {
        // Two logos, each faded in, shown 2.5 s and faded out: the game scene comes after about 6 s.
        Assert.False(InGameScene(GameRun.Run(GameRun.NewSaveFolder(), "frames 250", "screen", "quit")), "the game scene came before the logos ended");
        Assert.True(InGameScene(GameRun.Run(GameRun.NewSaveFolder(), "frames 450", "screen", "quit")), "the game scene did not follow the logos");

        // The key at frame 60 skips the first logo, so the scene is up by frame 250, when it is
        // not without the key.
        string skipped = GameRun.Run(GameRun.NewSaveFolder(), "frames 60", "key Space", "frames 190", "screen", "quit");
        Assert.True(InGameScene(skipped), "a key did not skip the first logo");
    }

    [Fact]
    public void FirstStartMakesANewProfileAndShowsTheWorldMap()
    {
        string folder = GameRun.NewSaveFolder();
        string screen = GameRun.Run(folder, "frames 600", "screen", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        Assert.Contains("Canvas/NEW_UI_aditional/MoneyOut/Piastres: 1000", screen);
        Assert.Contains("Canvas/NewGlobalMap/DateOutput: 01.01.1700", screen);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1, (int)profile["analitics"]["sessionNumber"]);
        Assert.Equal(1000, (int)profile["piastresAmount"]);
    }

    [Fact]
    public void ASavedProfileComesBackOnTheNextStartAndABrokenOneGivesANewGame()
    {
        string folder = GameRun.SavedGame(p => p["piastresAmount"] = 4321);

        string again = GameRun.Run(folder, "frames 600", "screen", "click H_Core.SaveOnNextFrame", "frames 2", "quit");
        Assert.Contains("MoneyOut/Piastres: 4321", again);
        Assert.Equal(2, (int)GameRun.Profile(folder)["analitics"]["sessionNumber"]);

        // Unreadable JSON gives a new game with the starting 1000.
        File.WriteAllText(GameRun.ProfilePath(folder), "{ broken");
        string broken = GameRun.Run(folder, "frames 600", "screen", "quit");
        Assert.Contains("MoneyOut/Piastres: 1000", broken);
    }

    // The player switches away while sailing on the map: the game pauses (the pause menu), so the map's clock stands still.
    [Fact]
    public void LosingTheFocusPausesTheGame()
    {
        // The focus is lost before the ship is sent, so after 100 frames the clock still reads
        // 12:00.
        string screen = GameRun.Run(GameRun.NewSaveFolder(), "frames 600", "click ConfigPanel.Call_Exit", "frames 60", "click MapLoader.LOAD_MAP 0",
            "frames 5", "focus false", "click NewGlobalMap.ShipGotoCoords -0.7154 0.015", "frames 100", "screen", "quit");
        Assert.Contains("Canvas/NewGlobalMap/Timer: 12:00", screen);
    }
}
