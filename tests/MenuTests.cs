/*
 * Drives the menus frame by frame: the splash logos, the main menu and its press-any-button
 * screen, the new game confirmation, options, credits, the intro pages, continuing a save,
 * character select and the audio handler kept across loads. The helpers open the main menu past
 * the splash, list the labels drawn in the selected colour, and return the sounds that one frame
 * of input started. The menus ignore input for a short delay after opening and repeat a held
 * direction after an interval, so tests space their inputs with Frames or Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The prompt title; finding it in the drawn texts shows the confirmation is open.
    /// </summary>
    private const string ConfirmTitle = "delete current saved game and start a new game?";

    /// <summary>Main menu past the logos and the "press any button" splash, moved down from the preselected item.</summary>
    private static GameObject OpenMenu(int down = 0)
    {
        // With the splash off, one Jump leaves the press-any-button screen, and each push down
        // moves the selection one item.
        GameState.ShowSplashScreen = false;
        StartGame();
        Tap("Jump");
        for (int i = 0; i < down; i++) Push("Vertical", -1);
        return GameObject.Find("MainMenu");
    }

    private static List<string> Selected() { return TextsIn(GUIState.SelectedItemColor); }

    /// <summary>Presses a button (or pushes an axis) for one frame, lets go and returns the sounds that frame started.</summary>
    private static List<string> Heard(string input, float axis = 0)
    {
        // Sounds are captured after the single input frame and before the axis is let go, so only
        // clips that frame started are returned.
        if (axis == 0) Host.Press(input); else Host.SetAxis(input, axis);
        Host.Frame();
        List<string> heard = Host.Sounds.Select(s => s.ToString()).ToList();
        if (axis != 0) Host.SetAxis(input, 0);
        Host.Frames(5);
        return heard;
    }

    /// <summary>
    /// Single fails when the logo is missing or drawn twice in the frame.
    /// </summary>
    private static float Alpha(string texture) { return Host.Gui.Single(c => c.Texture != null && c.Texture.name == texture).Color.a; }

    [Fact]
    public void SplashLogosFadeInHoldAndOutInTurnThenOpenTheMenuOnlyOnce()
    {
        StartGame();
        GameObject menu = GameObject.Find("SplashScreen").GetComponent<SplashScreen>().MainMenu;
        // Each logo fades in over a second, holds, then fades out before the next. The studio logo
        // is half visible at 0.5 s, full at 1.5 s and half at 2.5 s, and only the engine logo is
        // drawn, half visible, at 3.5 s.
        Host.Run(0.5f);
        Assert.InRange(Alpha("studio logo"), 0.4f, 0.6f);
        Host.Run(1f);
        Assert.Equal(1f, Alpha("studio logo"), 1);
        Host.Run(1f);
        Assert.InRange(Alpha("studio logo"), 0.4f, 0.6f);
        Host.Run(1f);
        Assert.InRange(Alpha("engine logo"), 0.4f, 0.6f);
        Assert.DoesNotContain(Host.Gui, c => c.Texture != null && c.Texture.name == "studio logo");
        Assert.False(menu.activeSelf);

        // After 6.5 seconds in all, the menu is open with no logo drawn. Loading MainMenu again
        // does not replay the splash.
        Host.Run(3f);
        Assert.True(menu.activeSelf);
        Assert.DoesNotContain(Host.Gui, c => c.Texture != null && c.Texture.name.EndsWith(" logo"));

        Host.LoadScene("MainMenu");
        Host.Frame();
        Assert.NotNull(GameObject.Find("MainMenu"));
        Assert.DoesNotContain(Host.Gui, c => c.Texture != null && c.Texture.name.EndsWith(" logo"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MainMenuLeavesSplashOnAnyButtonSkipsContinueWithoutSaveBackReturnsAndExitQuits()
    {
        GameState.ShowSplashScreen = false;
        StartGame();
        Host.Frame();
        Assert.Contains("press any button", Texts());
        Assert.DoesNotContain("new game", Texts());

        // Any button leaves the press-any-button screen with new game selected. Continue is grey
        // because there is no save.
        Tap("Jump");
        Assert.Equal(new[] { "new game" }, Selected());
        Assert.Equal(new[] { "continue" }, TextsIn(Color.grey));
        // Up keeps new game selected, and four downs end on exit.
        Push("Vertical", 1);
        Assert.Equal(new[] { "new game" }, Selected());
        for (int i = 0; i < 4; i++) Push("Vertical", -1);
        Assert.Equal(new[] { "exit" }, Selected());

        // Escape goes back to the press-any-button screen. The next input leaves it with exit
        // still selected, and Attack on exit asks Host to quit.
        Tap("Escape");
        Assert.Contains("press any button", Texts());
        Assert.DoesNotContain("exit", Texts());
        Push("Horizontal", 1);
        Assert.Equal(new[] { "exit" }, Selected());
        Assert.False(Host.QuitRequested);
        Tap("Attack");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HeldDirectionMovesTheMenuOnceThenRepeatsAfterTheInputInterval()
    {
        OpenMenu();
        // Held down moves once right away to options, then again after the repeat interval, which
        // falls between 0.4 and 0.6 seconds.
        Host.SetAxis("Vertical", -1);
        Host.Run(0.4f);
        Assert.Equal(new[] { "options" }, Selected());
        Host.Run(0.2f);
        Assert.Equal(new[] { "credits" }, Selected());
    }

    [Fact]
    public void NewGameOverASaveAsksFirstNoAndBackKeepItYesClearsItButKeepsOptions()
    {
        PlayerPrefs.SetString("level", "Level2");
        PlayerPrefs.SetInt("score", 700);
        PlayerPrefs.SetString("unlocked_chars", "0,3");
        PlayerPrefs.SetString("collected_items", "key");
        PlayerPrefs.SetInt("volume", 3);
        PlayerPrefs.SetInt("brightness", 5);
        // With a save, continue is preselected, so one push down selects new game.
        GameObject menu = OpenMenu(down: 1);
        Assert.Equal(new[] { "new game" }, Selected());

        Tap("Jump");
        Assert.Contains(ConfirmTitle, Texts());
        Assert.Equal(new[] { "yes" }, Selected());
        Tap("Jump"); // within the input delay: ignored
        Assert.Contains(ConfirmTitle, Texts());
        // Waits out the input delay, then moves down to no.
        Host.Run(0.3f);
        Push("Vertical", -1);
        Tap("Jump"); // "no"
        Assert.DoesNotContain(ConfirmTitle, Texts());
        Assert.Equal(new[] { "new game" }, Selected());

        Tap("Jump");
        Assert.Equal(new[] { "yes" }, Selected()); // shown again: back on "yes"
        Tap("Escape");
        Assert.DoesNotContain(ConfirmTitle, Texts());
        Assert.Equal(new[] { "new game" }, Selected());
        Assert.True(SaveLoadController.DoesSaveFileExist());

        // Yes removes the save, score, characters and items but keeps the volume. It then starts
        // the intro as a new game.
        Tap("Jump");
        Host.Run(0.3f);
        Tap("Jump"); // "yes"
        Assert.Equal("Intro", Host.SceneName);
        Assert.False(SaveLoadController.DoesSaveFileExist());
        Assert.False(PlayerPrefs.HasKey("score") || PlayerPrefs.HasKey("unlocked_chars") || PlayerPrefs.HasKey("collected_items"));
        Assert.Equal(3, PlayerPrefs.GetInt("volume"));
        Assert.True(GameState.IsNewGame);
        Assert.False(GameState.IsCharacterUnlocked(CharacterName.Chris));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OptionsChangeSoundAndGammaWithinLimitsAndBackSavesThemForTheNextStartUp()
    {
        // A prefs file of its own, so resetting Host with the same path later reloads what this
        // run stored.
        string prefs = Path.Combine(Path.GetTempPath(), "menus-" + System.Guid.NewGuid() + ".prefs");
        Host.Reset(prefs);
        Scenes.Register();
        PlayerPrefs.SetInt("volume", 9);
        PlayerPrefs.SetInt("brightness", 6);
        try
        {
            GameObject menu = OpenMenu(down: 1);
            Tap("Jump");
            Assert.False(menu.activeSelf);
            // Sound tops out at 10: two rights give 9, 10, 10, three lefts give 7, and the
            // listener volume is a tenth of it.
            Assert.Equal(new[] { "sound: ", "9" }, Selected());
            Push("Horizontal", 1);
            Push("Horizontal", 1);
            for (int i = 0; i < 3; i++) Push("Horizontal", -1);
            Assert.Equal(new[] { "sound: ", "7" }, Selected());
            Assert.Equal(0.7f, AudioListener.volume, 3);

            Push("Vertical", -1);
            Push("Horizontal", 1);
            // Gamma 6 to 7 gives brightness 1.2. Eight lefts stop at 0 with brightness 0.5, so
            // brightness is 0.5 plus 0.1 per step.
            Assert.Equal(1.2f, Camera.main.GetComponent<RenderImage>().brightnessAmount, 3);
            for (int i = 0; i < 8; i++) Push("Horizontal", -1);
            Assert.Equal(new[] { "gamma: ", "0" }, Selected());
            Assert.Equal(0.5f, Camera.main.GetComponent<RenderImage>().brightnessAmount, 3);
            // Nothing reaches prefs until back is chosen.
            Assert.Equal(9, PlayerPrefs.GetInt("volume"));

            Push("Vertical", -1);
            Tap("Jump"); // "back"
            Assert.True(menu.activeSelf);
            Assert.Equal(new[] { "options" }, Selected());

            // A new start reading the same file shows the stored volume 7 and brightness 0.
            Host.Reset(prefs);
            Scenes.Register();
            StartGame();
            Assert.Equal(0.7f, AudioListener.volume, 3);
            Assert.Equal(0, PlayerPrefs.GetInt("brightness"));
            Assert.Empty(Host.Errors);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void CreditsScrollAnyKeySpeedsUpAndSlowsAndTheEndReturnsToTheMenu()
    {
        GameObject menu = OpenMenu(down: 2);
        GameObject credits = menu.GetComponent<MainMenuScreen>().Credits;
        Assert.Contains("song credits song", Heard("Jump"));
        Assert.True(credits.activeSelf);
        Assert.False(menu.activeSelf);

        // The titles move ScrollSpeed percent of the screen height per second at 60 frames a
        // second. A press makes that eight times faster, and another press makes it normal again.
        float step = GUIState.ScreenHeight * credits.GetComponent<CreditsScreen>().ScrollSpeed / 100 / 60;
        System.Func<float> y = () => Host.Gui.First(c => c.Kind == "Label").Rect.y; // the titles column
        float y0 = y();
        Host.Frame();
        Assert.Equal(step, y0 - y(), 2);

        Host.Run(1f);
        Host.Press("Jump");
        Host.Frame();
        y0 = y();
        Host.Frame();
        Assert.Equal(step * 8, y0 - y(), 1);
        Host.Press("Jump");
        Host.Frame();
        y0 = y();
        Host.Frame();
        Assert.Equal(step, y0 - y(), 2);

        Host.Press("Jump");
        // Sped up, the roll runs out within 1000 / 8 / ScrollSpeed seconds and the menu comes
        // back.
        Host.Run(1000f / 8 / credits.GetComponent<CreditsScreen>().ScrollSpeed);
        Assert.False(credits.activeSelf);
        Assert.True(menu.activeSelf);

        // Shown again after ending sped up: back to the normal speed.
        Tap("Jump");
        y0 = y();
        Host.Frame();
        Assert.Equal(step, y0 - y(), 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NewGameWithoutSaveStartsTheIntroWithSamWhosePagesTurnAndEndInTheTutorial()
    {
        OpenMenu();
        Tap("Jump");
        // Without a save, new game goes straight to the intro with Sam selected.
        Assert.Equal("Intro", Host.SceneName);
        Assert.Same(Scenes.Characters[(int)CharacterName.Sam], GameState.SelectedCharacter);

        Tap("Jump"); // during the fade in: ignored
        Host.Run(1f);
        Assert.Contains("it was a dark and stormy night.", Texts());
        // Each Jump after the fade turns the page with a page turn sound. Two seconds later the
        // third page shows, and a Jump on it leads to the Tutorial a second later.
        Tap("Jump");
        Assert.Contains("the farm had gone quiet.", Texts());
        Assert.Contains("sound page turn", Heard("Jump"));
        Assert.DoesNotContain("the farm had gone quiet.", Texts());
        Host.Run(1f);
        Host.Run(1f);
        Assert.Contains("something was moving in the shed.", Texts());
        Assert.Equal("Intro", Host.SceneName);
        Tap("Jump");
        Host.Run(1f);
        Assert.Equal("Tutorial", Host.SceneName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedGameComesBackAndContinueLoadsTheCharacterSelect()
    {
        StartGame();
        // The state is saved from the live GameState and the score is cleared. Opening the menu
        // leaves items empty, so what continue shows must come from the save.
        GameState.CurrentLevelName = "Level3";
        GameState.UnlockLevel("Boss2");
        GameState.GainItem("key");
        GameState.GainItem("candy");
        GameState.UnlockCharacter(CharacterName.Chris);
        GameState.SetScore(1234);
        GameState.ObjectsAlreadySpawned.Add("5Ghost");
        SaveLoadController.SaveGame();
        GameState.SetScore(0);

        OpenMenu();
        Assert.Equal(new[] { "continue" }, Selected());
        Assert.False(GameState.HasItem("key"));
        Tap("Jump");
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        Assert.False(GameState.IsNewGame);
        Assert.Equal("Level3", GameState.CurrentLevelName);
        Assert.True(GameState.IsLevelUnlocked("Boss2"));
        Assert.False(GameState.IsLevelUnlocked("Boss1"));
        Assert.True(GameState.HasItem("key") && GameState.HasItem("candy"));
        Assert.True(GameState.IsCharacterUnlocked(CharacterName.Chris));
        Assert.False(GameState.IsCharacterUnlocked(CharacterName.Josh));
        Assert.Equal(1234, GameState.Score);
        Assert.Contains("5Ghost", GameState.ObjectsAlreadySpawned);

        // Areas locked again (as at a death) and saved stay locked at the next start.
        GameState.RelockAllLevels();
        SaveLoadController.SaveGame();
        StartGame();
        SaveLoadController.LoadGame();
        Assert.False(GameState.IsLevelUnlocked("Boss2"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CharacterSelectSkipsLockedWrapsShowsStatsAndLoadsTheSavedLevelAfterTheSelectionSound()
    {
        StartGame();
        // Michelle and Nikki are unlocked besides Sam. Left from Sam wraps to Nikki, skipping
        // locked characters, and two rights then reach Michelle.
        GameState.UnlockCharacter(CharacterName.Michelle);
        GameState.UnlockCharacter(CharacterName.Nikki);
        GameState.CurrentLevelName = "Level2";
        Host.LoadScene("CharacterSelectMenu");
        Host.Frame();
        Assert.Contains("Sam", Texts());

        Push("Horizontal", -1);
        Assert.Contains("Nikki", Texts());
        Assert.Contains("rocket", Texts());
        Push("Horizontal", 1);
        Push("Horizontal", 1);
        Assert.Contains("Michelle", Texts());
        GameObject michelle = Scenes.Characters[(int)CharacterName.Michelle];
        float healthBar = Host.Gui.First(c => c.Texture != null && c.Texture.name == "stat bar").Rect.width;
        // The health stat bar is a quarter of the screen width scaled by MaxHealth over 20.
        Assert.Equal(GUIState.ScreenWidth / 4 * michelle.GetComponent<Health>().MaxHealth / 20, healthBar, 2);

        // The selection sound plays at once, and the saved level loads half a second later.
        Assert.Contains("sound P_Michelle selected", Heard("Attack"));
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        Host.Run(0.5f);
        Assert.Equal("Level2", Host.SceneName);
        Assert.Same(michelle, GameState.SelectedCharacter);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OneAudioHandlerSurvivesLoadsSameSongIsNotRestartedAndMenuInputPlaysItsClips()
    {
        GameObject menu = OpenMenu();
        GameObject handler = GameObject.Find("AudioHandler");
        Assert.Equal(new[] { "sound menu move" }, Heard("Vertical", -1));
        Assert.Equal(new[] { "sound menu select" }, Heard("Jump"));
        Assert.False(menu.activeSelf);
        Assert.Equal(new[] { "sound menu exit" }, Heard("Escape"));
        Assert.True(menu.activeSelf); // its song is asked for again but keeps playing

        Host.LoadScene("CharacterSelectMenu");
        Host.Frame();
        // After the load exactly one AudioHandler tagged Singleton exists, and it is the object
        // found before.
        GameObject[] handlers = GameObject.FindGameObjectsWithTag("Singleton").Where(g => g.name == "AudioHandler").ToArray();
        Assert.Same(handler, Assert.Single(handlers));
        Assert.Equal(new[] { "sound menu move" }, Heard("Horizontal", 1));
        Assert.Empty(Host.Errors);
    }
}
