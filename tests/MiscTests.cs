/*
 * Drives the game through the Host harness, one frame or a stretch of seconds at a time, and
 * checks the smaller systems: level timers, the ending and outro screens, touch controls, the
 * debug level, visual effects and floating props. Each test sets up with StartLevel, StartGame or
 * a registered scene, adds objects inside Host.Build, then steps time and reads screen text
 * through Texts, object state and saved preferences. Touch and Key pair one input with a frame
 * advance, so the game has read it before the next check.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MiscTests : GameTest
{
    // Touch points (from the bottom left of 1920 x 1080) on MobileInput's pad and buttons.
    static readonly Vector2 Right = new Vector2(400, 270), Left = new Vector2(100, 270), Up = new Vector2(240, 480),
        Down = new Vector2(240, 80), Jump = new Vector2(1650, 280), Attack = new Vector2(1800, 410),
        Special = new Vector2(1500, 140), Escape = new Vector2(1650, 1030), Elsewhere = new Vector2(960, 540);

    /// <summary>
    /// Sets this one touch as the frame's input and then advances the given number of frames. The
    /// default Stationary phase stands for a finger that stays down; Began starts a press and Ended
    /// lifts it.
    /// </summary>
    static void Touch(Vector2 at, TouchPhase phase = TouchPhase.Stationary, int frames = 1)
    {
        Host.SetTouches(new Touch { position = at, phase = phase });
        Host.Frames(frames);
    }

    /// <summary>
    /// One frame follows the press so that the debug keys are read before the next check.
    /// </summary>
    static void Key(KeyCode key) { Host.PressKey(key); Host.Frame(); }

    /// <summary>
    /// Returns the same object, so a freshly built object can be switched off inside the
    /// assignment.
    /// </summary>
    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    [Fact]
    public void LevelTimerCountsDownThenTurnsOnRemovesShowsItsLinesAndFadesOut()
    {
        StartLevel();
        GameObject gate = null, wall = null;
        Host.Build(() =>
        {
            // A second timer with a long duration shows seconds ticking (1:00 to 0:59) while the
            // short one runs out.
            Scenes.Add<InGameTimer>(new GameObject("Clock"), t => t.DurationSeconds = 60);
            gate = Inactive(Scenes.Box("Gate", 0, 1, 1, 2));
            wall = Scenes.Box("Wall", 4, 1, 1, 2);
            Scenes.Add<InGameTimer>(new GameObject("Timer"), t =>
            {
                t.DurationSeconds = 1; t.ObjectsToActivate = new[] { gate }; t.ObjectsToDestroy = new[] { wall };
                t.DestroyParticles = Scenes.Burst("Dust"); t.PostTimerDialogue = new[] { "time is up!", "run!" };
            });
        });
        Host.Frame();
        // Both timers show minutes and seconds from the first frame: 60 s reads 1:00 and 1 s reads
        // 0:01.
        Assert.Contains("1:00", Texts());
        Assert.Contains("0:01", Texts());

        // At 1.5 s the one-second timer already reads 0:00 but has not acted: the gate stays off
        // until one more second passes. The zero-second test below contrasts with this.
        Host.Run(1.5f);
        Assert.Contains("0:59", Texts());
        Assert.Contains("0:00", Texts());
        Assert.False(gate.activeSelf);

        Host.Run(1f);
        Assert.True(gate.activeSelf);
        // Uses == rather than Assert.Null because Unity's overloaded equality reports a destroyed
        // object as null while the C# reference still exists.
        Assert.True(wall == null);
        // The dust burst is spawned where the destroyed wall stood, at (4, 1, 0).
        Assert.Equal(new Vector3(4, 1, 0), GameObject.Find("Dust(Clone)").transform.position);
        Assert.Contains("time is up!", Texts());
        // The dialogue has stopped the game, and the 0:00 text is already fading: its alpha lies
        // between 0.5 and 0.95 instead of 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(Host.Gui.Single(c => c.Text == "0:00").TextColor.a, 0.5f, 0.95f);

        // The fade runs on real time while the dialogue holds the game still.
        Host.Run(2f);
        // Two real seconds later the timer object and its text are gone, while the dialogue, still
        // waiting for a press, stays.
        Assert.Null(GameObject.Find("Timer"));
        Assert.DoesNotContain("0:00", Texts());
        Assert.Contains("time is up!", Texts());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TimerOfZeroSecondsFinishesAtStartInsteadOfASecondLater()
    {
        StartGame();
        GameObject gate = null;
        Host.Build(() =>
        {
            gate = Inactive(new GameObject("Gate"));
            Scenes.Add<InGameTimer>(new GameObject("Timer"), t =>
            {
                // Zero seconds, with empty destroy and dialogue lists, turns the gate on within
                // the first frame, and the 0.5 s fade ends inside the 0.6 s run that follows.
                t.DurationSeconds = 0; t.FadeOutTime = 0.5f; t.ObjectsToActivate = new[] { gate };
                t.ObjectsToDestroy = new GameObject[0]; t.PostTimerDialogue = new string[0];
            });
        });
        Host.Frame();
        Assert.True(gate.activeSelf);
        Assert.Contains("0:00", Texts());
        Host.Run(0.6f);
        Assert.Null(GameObject.Find("Timer"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EndGameCountsTheScoreUpThenSavesLevel1AndReturnsToMainMenu()
    {
        Host.RegisterScene("Ending", () =>
        {
            Scenes.Add<Camera>(new GameObject("Main Camera") { tag = "MainCamera" });
            Scenes.Add<EndGame>(new GameObject("EndGame"), e => e.FinalScreenMusic = Scenes.Clip("ending song", 60));
        });
        StartGame();
        // Score 100, level Boss4 and half speed are set before the ending loads. The ending has to
        // restore time to 1 and save Level1 rather than Boss4.
        GameState.SetScore(100);
        GameState.CurrentLevelName = "Boss4";
        Time.timeScale = 0.5f;
        Host.SetAxis("Horizontal", 1); // still running as the screen comes
        Host.LoadScene("Ending");

        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        // One frame in, the score is still counting up (11) and has not yet reached 100.
        Assert.Contains(" 11", Texts());
        Tap("Jump"); // the direction still held: within the input interval, ignored
        Assert.Equal("Ending", Host.SceneName);
        Host.SetAxis("Horizontal", 0);
        Host.Frames(5);
        Assert.Contains(" 100", Texts());
        Assert.Contains("Congratulations!", Texts());

        Tap("Jump");
        // Leaving saves the first level, not the boss it came from, and keeps the score.
        Assert.Equal("MainMenu", Host.SceneName);
        Assert.Equal("Level1", PlayerPrefs.GetString("level"));
        Assert.Equal(100, PlayerPrefs.GetInt("score"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OutroShowsEachPageLineByLineIgnoringPressesWhileFadingThenLoadsItsLevel()
    {
        Host.RegisterScene("Outro", () =>
        {
            Scenes.Add<Camera>(new GameObject("Main Camera") { tag = "MainCamera" });
            // Each array of lines becomes one inactive page, and the screen shows the pages in
            // order.
            OuttroScene[] pages = new[] { new[] { "the farm was safe.", "for now." }, new[] { "the end." } }.Select((lines, i) =>
            {
                OuttroScene page = Scenes.Add<OuttroScene>(new GameObject("Page" + i), p => { p.Dialogues = lines; p.FadeInTime = p.FadeOutTime = 1f; });
                Inactive(page.gameObject);
                return page;
            }).ToArray();
            Scenes.Add<OuttroScreen>(new GameObject("Outro"), o => { o.Scenes = pages; o.LevelToLoad = "CharacterSelectMenu"; o.PostTutBackground = Scenes.Tex("loading"); });
        });
        StartGame();
        Host.LoadScene("Outro");
        // Halfway through the one-second fade-in, a press is ignored and no line is visible yet;
        // the first line appears once the fade-in ends.
        Host.Run(0.5f);
        Tap("Attack");
        Assert.Empty(Texts());
        Host.Run(0.5f);
        Assert.Contains("the farm was safe.", Texts());

        Tap("Attack");
        Assert.Contains("for now.", Texts());
        // A press after a page's last line starts its one-second fade-out. The page is off after
        // it, and the next page's text shows after a further one-second fade-in.
        Tap("Attack");
        Host.Run(1f);
        Assert.False(GameObject.Find("Outro").GetComponent<OuttroScreen>().Scenes[0].gameObject.activeSelf);
        Host.Run(1f);
        Assert.Contains("the end.", Texts());

        // On the last page a press does not load at once; the next scene loads only after the
        // one-second fade.
        Tap("Jump");
        Assert.Equal("Outro", Host.SceneName);
        Host.Run(1f);
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TouchesMoveJumpAttackAndOpenTheMenuWhileOneMobileInputSurvivesLoads()
    {
        GameObject player = StartLevel();
        Assert.Single(GameObject.FindGameObjectsWithTag("Singleton"), g => g.name == "MobileInput");
        float x = player.transform.position.x;

        Touch(Right, TouchPhase.Began, 30);
        Assert.True(player.transform.position.x > x + 1);
        // A new touch away from every control releases the pad: over the following 0.3 s the x
        // position stays the same to three decimals.
        Touch(Elsewhere, TouchPhase.Began, 2);
        x = player.transform.position.x;
        Host.Run(0.3f);
        Assert.Equal(x, player.transform.position.x, 3);

        // Fifteen frames on the jump button lift the player above y = 1.5. Each Ended touch is
        // followed by 60 frames before the next control is pressed.
        Touch(Jump, TouchPhase.Began, 15);
        Assert.True(player.transform.position.y > 1.5f);
        Touch(Jump, TouchPhase.Ended, 60);
        Touch(Attack, TouchPhase.Began, 3);
        Assert.True(player.GetComponent<CharacterAttackController>().IsAttacking());
        Touch(Attack, TouchPhase.Ended, 60);

        // Escape opens the pause menu, which stops time and highlights resume; Down on the pad
        // then moves the highlight to options.
        Touch(Escape, TouchPhase.Began, 3);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "resume" }, TextsIn(GUIState.SelectedItemColor));
        Touch(Escape, TouchPhase.Ended);
        Touch(Down, TouchPhase.Began, 3);
        Assert.Equal(new[] { "options" }, TextsIn(GUIState.SelectedItemColor));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachTouchZoneFeedsItsInputAnEndedTouchReleasesItAndAStrayTouchReleasesAll()
    {
        StartGame();
        // Each pad zone drives its axis to full: Left gives -1 horizontal, Up gives +1 vertical
        // and Down gives -1 vertical.
        Touch(Left);
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Horizontal"));
        Touch(Up);
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Vertical"));
        Touch(Down);
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));
        Touch(Special);
        Assert.True(CrossPlatformInputManager.GetButton("Special"));
        // Ending the Special touch releases only that button; vertical stays at -1 because the
        // Down touch was never ended.
        Touch(Special, TouchPhase.Ended);
        Assert.False(CrossPlatformInputManager.GetButton("Special"));
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));

        // A stray finger releases only what no other finger holds: no repeated presses.
        Host.SetTouches(new Touch { position = Right }, new Touch { position = Attack }, new Touch { position = Elsewhere });
        Host.Frames(3);
        // Right and Attack stay held, Down (held by no finger) falls to 0, and three frames of
        // holding Attack produce no second button-down.
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Horizontal"));
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));
        Assert.True(CrossPlatformInputManager.GetButton("Attack"));
        Assert.False(CrossPlatformInputManager.GetButtonDown("Attack"));
        // A lone stray touch, with no other finger down, releases every input.
        Touch(Elsewhere);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Horizontal"));
        Assert.False(CrossPlatformInputManager.GetButton("Attack"));
    }

    /// <summary>A debug scene as the editor holds it: the level and helper on one object, a placed player,
    /// the level camera with HUD and hearts, ground with edges, and a spawner by the looked-up name.</summary>
    static void BuildDebugLevel()
    {
        var levelObject = new GameObject("DebugLevel");
        DebugLevel level = Scenes.Add<DebugLevel>(levelObject);
        Scenes.Add<DebugHelper>(levelObject);
        level.Player = Scenes.BuildCharacter(CharacterName.Sam);
        level.Player.transform.position = new Vector3(-5, 1, 0);

        Scenes.LevelCamera(-5);
        Scenes.LevelGround();
        // The level looks up the spawner by this name. One enemy at a time, with 60 s between
        // spawns, leaves exactly the one enemy the test finds.
        var spawner = new GameObject("enemyspawncontroller");
        Scenes.Add<EnemySpawnController>(spawner, s =>
        {
            s.SpawnPoints = new[] { Scenes.Child(spawner, "Spawn", 20, 1).transform };
            s.EnemiesToSpawn = new[] { Scenes.MeleeEnemy }; s.MaxEnemiesAtOnce = 1; s.TimeBetweenSpawns = new Vector2(60, 60);
        });
    }

    [Fact]
    public void DebugLevelRegistersThePlacedPlayerAndNumberKeysHurtHealToggleEnemiesFillPowerAndContinue()
    {
        Host.RegisterScene("DebugLevel", BuildDebugLevel);
        StartGame();
        PlayerPrefs.SetString("level", "Level2");
        PlayerPrefs.SetInt("score", 300);
        Host.LoadScene("DebugLevel");
        Host.Frames(3);
        GameObject player = GameObject.Find("P_Sam");
        Assert.Same(player, GameState.Player);
        Health health = player.GetComponent<Health>();
        EnemySpawnController spawner = GameObject.Find("enemyspawncontroller").GetComponent<EnemySpawnController>();
        Health enemy = GameObject.FindGameObjectsWithTag("Enemy").Single().GetComponent<Health>();
        Assert.Contains("press 1 to show debug controls", Texts());

        // Before 1 has shown the controls, the hurt key leaves health at 10.
        Key(KeyCode.Alpha2);
        Assert.Equal(10, health.CurrentHealth);
        Key(KeyCode.Alpha1);
        Assert.StartsWith("debug controls:", Texts().Single(t => t.StartsWith("debug")));
        // With the controls shown, 2 hurts by 5 and 3 heals back to 10.
        Key(KeyCode.Alpha2);
        Assert.Equal(5, health.CurrentHealth);
        Key(KeyCode.Alpha3);
        Assert.Equal(10, health.CurrentHealth);

        // Key 4 kills the spawned enemy and switches the spawner off; pressing it again switches
        // the spawner back on.
        Key(KeyCode.Alpha4);
        Assert.True(enemy.CurrentHealth <= 0);
        Assert.False(spawner.enabled);
        Key(KeyCode.Alpha4);
        Assert.True(spawner.enabled);

        Key(KeyCode.Alpha5);
        Assert.True(player.GetComponent<Power>().IsFull);
        Assert.Contains(Host.Sounds, s => s.Clip.name == "power full");
        Assert.Equal(50, player.transform.Find("PowerParticles").GetComponent<ParticleSystem>().particleCount);

        // Key 6 goes on to character select and loads the saved Level2 and 300 into GameState.
        Key(KeyCode.Alpha6);
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        Assert.Equal("Level2", GameState.CurrentLevelName);
        Assert.Equal(300, GameState.Score);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlashGoesToItsColourAndBackParticlesComeAndGoMoverMovesAndBrightnessIsClamped()
    {
        StartGame();
        // A prefab whose particles last 0.5 s, carrying OneShotParticles; the test expects its
        // clone to be gone later.
        GameObject sparks = Host.Prefab(() =>
        {
            var go = new GameObject("Sparks");
            Scenes.Add<ParticleSystem>(go, p => p.duration = 0.5f);
            Scenes.Add<OneShotParticles>(go);
            return go;
        });
        SpriteRenderer sprite = null;
        GameObject spawner = null, mover = null;
        Host.Build(() =>
        {
            var flashing = new GameObject("Flashing");
            sprite = Scenes.Add<SpriteRenderer>(flashing, r => r.color = Color.white);
            Scenes.Add<ColorFlash>(flashing);
            spawner = new GameObject("Spawner");
            spawner.transform.position = new Vector3(3, 2, 0);
            Scenes.Add<SpawnParticles>(spawner, s => s.ParticlesToSpawn = sparks);
            mover = new GameObject("Mover");
            Scenes.Add<ConstantMove>(mover, m => m.Direction = new Vector3(0.1f, 0, 0));
        });
        Host.Frame();
        // After one frame the sparks sit at the spawner's (3, 2, 0), SpawnParticles has removed
        // itself, and the mover has taken one 0.1 step.
        Assert.Equal(new Vector3(3, 2, 0), GameObject.Find("Sparks(Clone)").transform.position);
        Assert.Null(spawner.GetComponent<SpawnParticles>());
        Assert.Equal(0.1f, mover.transform.position.x, 4);

        ColorFlash flash = sprite.GetComponent<ColorFlash>();
        // SlowFlash goes to red and back. Green falls to about half at 0.5 s and near 0 at 1 s;
        // then white returns and the component turns itself off within the next 1.1 s.
        flash.SlowFlash(Color.red);
        Host.Run(0.5f);
        Assert.InRange(sprite.color.g, 0.4f, 0.6f);
        Assert.NotNull(GameObject.Find("Sparks(Clone)"));
        Host.Run(0.5f);
        Assert.InRange(sprite.color.g, 0f, 0.05f);
        Assert.Null(GameObject.Find("Sparks(Clone)"));
        Host.Run(1.1f);
        Assert.Equal(Color.white, sprite.color);
        Assert.False(flash.enabled);
        // 127 steps of 0.1: the first frame plus 126 frames over the 2.1 s of Run calls, which is
        // 60 frames a second.
        Assert.Equal(0.1f * 127, mover.transform.position.x, 3);

        RenderImage image = Camera.main.GetComponent<RenderImage>();
        image.brightnessAmount = 4;
        Host.Frame();
        // The private curMaterial field is read through reflection to get the value passed to the
        // shader.
        var material = (Material)typeof(RenderImage).GetField("curMaterial", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(image);
        // Brightness 4 reaches the shader as 1.5, and -1 reaches it as 0, so the value is held
        // between 0 and 1.5.
        Assert.Equal(1.5f, material.GetFloat("_BrightnessAmount"));
        image.brightnessAmount = -1;
        Host.Frame();
        Assert.Equal(0f, material.GetFloat("_BrightnessAmount"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FloatsTurnAtTheirLimitsAroundWhereTheyStarted()
    {
        StartGame();
        Transform bob = null, sway = null;
        Host.Build(() =>
        {
            bob = Scenes.Add<FloatUpDown>(new GameObject("Candy")).transform;
            bob.position = new Vector3(0, 2, 0);
            sway = Scenes.Add<FloatLeftRight>(new GameObject("Ghost")).transform;
            sway.position = new Vector3(5, 0, 0);
        });
        float minY = 2, maxY = 2, minX = 5, maxX = 5;
        for (int i = 0; i < 900; i++)
        {
            Host.Frame();
            minY = System.Math.Min(minY, bob.position.y); maxY = System.Math.Max(maxY, bob.position.y);
            minX = System.Math.Min(minX, sway.position.x); maxX = System.Math.Max(maxX, sway.position.x);
        }
        // Each prop turns between 0.2 and 0.26 units on either side of its start and never moves
        // along its other axis.
        Assert.InRange(maxY - 2, 0.2f, 0.26f);
        Assert.InRange(2 - minY, 0.2f, 0.26f);
        Assert.InRange(maxX - 5, 0.2f, 0.26f);
        Assert.InRange(5 - minX, 0.2f, 0.26f);
        Assert.Equal(0f, bob.position.x);
        Assert.Equal(0f, sway.position.y);
    }
}
