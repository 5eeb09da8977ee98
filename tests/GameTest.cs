// Shared start for the tests: a fresh engine stand-in, the example's scenes and prefabs, and the
// game's static state as a new run of the program has it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
        GameState.ShowSplashScreen = true;
        GameState.SetScore(0);
        GameState.CurrentHealth = 0;
        GameState.CurrentPower = 0;
        GameState.Player = null;
        GameState.Volume = 10;
        typeof(GameState).GetField("_brightness", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 5);
    }

    /// <summary>MainMenu loaded and one frame run: GameInitializer has set up GameState and GUIState.</summary>
    protected static void StartGame()
    {
        Host.LoadScene("MainMenu");
        Host.Frame();
    }

    /// <summary>The game started, a character selected and a level loaded, faded in, the player standing.</summary>
    protected static GameObject StartLevel(CharacterName character = CharacterName.Sam, string level = "Level1")
    {
        StartGame();
        GameState.SelectCharacter(character);
        Host.LoadScene(level);
        Host.Run(1.2f);
        return GameState.Player;
    }

    /// <summary>A level as StartLevel gives it, with its enemy spawner off and the enemy it spawned removed.</summary>
    protected static GameObject StartQuietLevel(CharacterName character = CharacterName.Sam)
    {
        GameObject player = StartLevel(character);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) Object.Destroy(enemy);
        GameObject.Find("EnemySpawnController").SetActive(false);
        Host.Frame();
        return player;
    }

    /// <summary>The text of every label and box drawn in the last frame.</summary>
    protected static List<string> Texts()
    {
        return Host.Gui.Where(c => !string.IsNullOrEmpty(c.Text)).Select(c => c.Text).ToList();
    }

    /// <summary>The label drawn in the given colour (as the skin's text colour) in the last frame.</summary>
    protected static List<string> TextsIn(Color color)
    {
        return Host.Gui.Where(c => c.Kind == "Label" && c.TextColor == color).Select(c => c.Text).ToList();
    }

    /// <summary>Presses a button for one frame, then lets the game run a few more.</summary>
    protected static void Tap(string button, int framesAfter = 5)
    {
        Host.Press(button);
        Host.Frames(1 + framesAfter);
    }

    /// <summary>Pushes an axis for one frame and lets go, then lets the game run a few more.</summary>
    protected static void Push(string axis, float value, int framesAfter = 5)
    {
        Host.SetAxis(axis, value);
        Host.Frame();
        Host.SetAxis(axis, 0);
        Host.Frames(framesAfter);
    }
}
