// The start: does the Unity player's part. Registers the scenes, loads MainMenu, then reads typed
// commands, one a line, runs the frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Typed words (lowercase, since Main lowers each line) that name a virtual button; Input holds
    /// the mapped name with Host.Hold for the given frames, then releases it with Host.Release.
    /// </summary>
    private static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "jump", "Jump" }, { "attack", "Attack" }, { "special", "Special" }, { "escape", "Escape" },
    };
    /// <summary>A key or a finger is down for several frames: 0.1 s, so a press meets a physics step.</summary>
    private const int PressFrames = 6;
    /// <summary>
    /// Typed words that set an axis; Input sets the value for the press and always puts the axis
    /// back to 0 afterwards, so a direction never stays held between commands.
    /// </summary>
    private static readonly Dictionary<string, (string axis, float value)> Directions = new Dictionary<string, (string, float)>
    {
        { "up", ("Vertical", 1) }, { "down", ("Vertical", -1) }, { "left", ("Horizontal", -1) }, { "right", ("Horizontal", 1) },
    };

    public static void Main(string[] args)
    {
        Host.Reset(Path.Combine(Directory.GetCurrentDirectory(), "savegame.prefs"));
        Host.Loaded += name => Console.WriteLine("[scene] " + name);
        Scenes.Register();
        Host.LoadScene("MainMenu");
        // Show reads Host.Gui from the last frame run, so at least one frame must run before the
        // first Show or there would be nothing to print.
        Run(1);
        Show();
        string line;
        // QuitRequested is checked before each read, so a game that quits during a command stops
        // the loop without waiting for more input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Commands are lowered and split on spaces with blanks dropped, so "  Hold  Jump 0.5 "
            // becomes ["hold", "jump", "0.5"].
            string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            // "quit" leaves the loop before Do, so "[quit]" below is printed only when the game
            // itself asked to quit.
            if (words[0] == "quit") break;
            // Do returns false for any unknown or malformed command; Show still runs afterwards,
            // so the screen is printed after the help too.
            if (!Do(words)) Console.WriteLine("commands: up, down, left, right, jump, attack, special, escape, hold <that> <seconds>, wait <seconds>, key <1-6>, touch <x> <y>, quit");
            Show();
        }
        if (Host.QuitRequested) Console.WriteLine("[quit]");
    }

    private static bool Do(string[] words)
    {
        float seconds;
        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                // Seconds become frames at 60 per second, rounded up: "wait 0.5" runs 30 frames
                // and "wait 0.01" runs 1; zero or a negative value runs none.
                Run((int)Math.Ceiling(seconds * 60));
                return true;
            case "hold" when words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                // Seconds are converted the same way but held for at least one frame: "hold jump
                // 0.25" gives 15 frames, and "hold jump 0" gives 1.
                return Input(words[1], Math.Max(1, (int)Math.Ceiling(seconds * 60)));
            // "key 3" presses KeyCode.Alpha1 + 2, which is Alpha3, then runs 10 frames so the game
            // can react.
            case "key" when words.Length == 2 && int.TryParse(words[1], out int key) && key >= 1 && key <= 6:
                Host.PressKey(KeyCode.Alpha1 + key - 1);
                Run(10);
                return true;
            // A tap: Began for 1 frame, Stationary for PressFrames - 1 = 5 frames and Ended for 1,
            // which is 7 frames of finger in all. The touches are then cleared and 8 frames
            // follow.
            case "touch" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                                                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y):
                Host.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
                Run(1);
                Host.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Stationary });
                Run(PressFrames - 1);
                Host.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended });
                Run(1);
                Host.SetTouches();
                Run(8);
                return true;
            default:
                // A command whose "when" test failed, such as "wait abc", also lands here; it has
                // two words, so it returns false and the help is printed.
                return words.Length == 1 && Input(words[0], PressFrames);
        }
    }

    /// <summary>Holds a direction or button for that many frames, then lets go and lets the game settle.</summary>
    private static bool Input(string what, int frames)
    {
        if (Directions.TryGetValue(what, out var direction))
        {
            Host.SetAxis(direction.axis, direction.value);
            Run(frames);
            Host.SetAxis(direction.axis, 0);
        }
        else if (Buttons.TryGetValue(what, out string button))
        {
            Host.Hold(button);
            Run(frames);
            Host.Release(button);
        }
        else return false;
        // Nine frames after the release let the game settle before Show prints the result.
        Run(9);
        return true;
    }

    /// <summary>Runs frames, printing the sounds started and the errors logged (an error repeated frame after frame once).</summary>
    private static void Run(int frames)
    {
        // lastError lives for one Run call only, so an error that repeats is printed once per
        // command and again on the next command.
        string lastError = null;
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            // The count is taken before the frame, so Skip(errors) yields only the errors logged
            // during this frame.
            int errors = Host.Errors.Count;
            Host.Frame();
            foreach (SoundEvent sound in Host.Sounds) Console.WriteLine("[" + sound.Kind + "] " + (sound.Clip != null ? sound.Clip.name : "?"));
            // Only the first line of each error is printed; the text after the first newline is
            // dropped.
            foreach (string error in Host.Errors.Skip(errors).Select(e => e.Split('\n')[0]))
                if (error != lastError) Console.WriteLine("[error] " + (lastError = error));
        }
    }

    /// <summary>The pictures and the text of every label and box on screen in the last frame, and the player's state in a level.</summary>
    private static void Show()
    {
        // A picture counts when its alpha is above 0.01 and its rect overlaps the screen
        // vertically. Names starting with "touch " are left out, since Scenes names every
        // MobileInput texture that way, and repeated names are shown once.
        string[] pictures = Host.Gui.Where(c => c.Kind == "DrawTexture" && c.Texture != null && c.Color.a > 0.01f && OnScreen(c.Rect.y, c.Rect.height))
            .Select(c => c.Texture.name).Where(n => !string.IsNullOrEmpty(n) && !n.StartsWith("touch ")).Distinct().ToArray();
        if (pictures.Length > 0) Console.WriteLine("  pictures: " + string.Join(", ", pictures)); // the touch controls are always there
        foreach (GuiCall call in Host.Gui.Where(c => !string.IsNullOrEmpty(c.Text)))
        {
            // Lines a font size apart; those off screen (scrolling credits) and blank ones are left out.
            float lineHeight = call.FontSize > 0 ? call.FontSize : 20;
            string[] lines = call.Text.Split('\n').Where((line, i) => line.Trim() != "" && OnScreen(call.Rect.y + i * lineHeight, lineHeight)).ToArray();
            if (lines.Length == 0) continue;
            // The text colour is multiplied channel by channel by the GUI tint. Pure white gives
            // "", so no colour suffix is printed.
            string name = ColorName(new Color(call.TextColor.r * call.Color.r, call.TextColor.g * call.Color.g, call.TextColor.b * call.Color.b));
            Console.WriteLine("  " + string.Join("\n  ", lines) + (name == "" ? "" : "  (" + name + ")"));
        }
        GameObject player = GameState.Player;
        // The player line is printed only in a scene whose name parses as a MajorLevel, which is
        // how Scenes names the level scenes.
        if (player && Enum.TryParse(Host.SceneName, out MajorLevel _))
        {
            Health health = player.GetComponent<Health>();
            // Power is printed with P0 in the invariant culture, so 0.5 prints as "50 %".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  [{0}] player {1} at {2}, health {3}/{4}, power {5:P0}, score {6}",
                Host.SceneName, player.name, player.transform.position, health.CurrentHealth, health.MaxHealth,
                player.GetComponent<Power>().CurrentPower, GameState.Score));
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  enemy {0} at {1}, health {2}",
                    enemy.name, enemy.transform.position, enemy.GetComponent<Health>().CurrentHealth));
        }
    }

    /// <summary>
    /// A rect overlaps the screen when some of it lies between 0 and Screen.height. A rect ending
    /// exactly at 0 counts as off screen.
    /// </summary>
    private static bool OnScreen(float y, float height) { return y + height > 0 && y < Screen.height; }

    /// <summary>A colour's name ("" for white), allowing for rounding.</summary>
    private static string ColorName(Color c)
    {
        // The first entry within 0.02 on every channel wins, and alpha is ignored. (0.99, 0.99,
        // 0.99) gives "", while (0.5, 0.25, 0) matches nothing and prints "rgb 0.50 0.25 0.00".
        var names = new Dictionary<string, Color>
        {
            { "", Color.white }, { "red", Color.red }, { "grey", Color.grey }, { "green", Color.green }, { "cyan", Color.cyan },
            { "black", Color.black }, { "yellow", Color.yellow },
        };
        foreach (var pair in names)
            if (Math.Abs(pair.Value.r - c.r) < 0.02f && Math.Abs(pair.Value.g - c.g) < 0.02f && Math.Abs(pair.Value.b - c.b) < 0.02f) return pair.Key;
        return string.Format(CultureInfo.InvariantCulture, "rgb {0:F2} {1:F2} {2:F2}", c.r, c.g, c.b);
    }
}
