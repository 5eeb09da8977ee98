/*
 * Runs the whole program end to end from typed commands. A new temporary folder becomes the
 * working directory, standard input is fed a script and standard output is captured. The console
 * streams and the directory are put back in the finally block before any assertion runs, so a
 * failure cannot leave later tests reading this script. The captured text and the savegame.prefs
 * written into the folder are then checked.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    [Fact]
    public void TypedCommandsStartANewGameReadTheIntroPlayAndSaveAndExit()
    {
        // A unique folder per run means the save read back below can only come from this run.
        string folder = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string here = Directory.GetCurrentDirectory();
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        try
        {
            Directory.SetCurrentDirectory(folder);
            // Each string is read as one input line, in order. The script goes from the menu
            // through the intro into the tutorial and attacks there. It then escapes to the pause
            // menu and moves down twice to its save and exit item.
            Console.SetIn(new StringReader(string.Join("\n",
                "wait 7", "jump", "attack", "wait 2", "jump", "jump", "wait 2", "jump", "wait 2",
                "hold right 1.5", "wait 1.08", "attack", "wait 1.02", "touch 1810 405", "wait 1", "escape", "down", "down", "attack", "nonsense", "quit")));
            Console.SetOut(output);
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            Directory.SetCurrentDirectory(here);
        }
        // The save is read before the folder is deleted. If the save was never written,
        // ReadAllText throws and the test fails.
        string text = output.ToString();
        string save = File.ReadAllText(Path.Combine(folder, "savegame.prefs"));
        Directory.Delete(folder, true);

        Assert.Contains("  new game  (red)", text);
        Assert.Contains("[scene] Intro", text);
        Assert.Contains("  it was a dark and stormy night.  (red)", text);
        Assert.Contains("[scene] Tutorial", text);
        Assert.Contains("  [Tutorial] player P_Sam(Clone) at (-20.0, 1.0, 0.0), health 10/10, power 0 %, score 0", text);
        Assert.Contains("  +4  (green)", text);
        // A key and a finger on the attack button each hit, though a one-frame press at these
        // moments would fall between two physics steps.
        Assert.Contains("  enemy Skeleton(Clone) at (-9.8, 1.0, 0.0), health 1", text);
        Assert.Contains("  save and exit  (red)", text);
        // Carriage returns are stripped so these three consecutive lines match whatever newline
        // the console writer used.
        Assert.Contains("[scene] MainMenu\n[sound] menu select\n[song] main menu song", text.Replace("\r", ""));
        Assert.Contains("commands: up, down", text);
        Assert.Contains("level\tsTutorial", save);
        Assert.DoesNotContain("[error]", text);
    }
}
