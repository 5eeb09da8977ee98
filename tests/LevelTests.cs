/*
 * Drives whole levels frame by frame through Host and checks play: the start restoring GameState
 * into the spawned player, running and jumping, melee and ranged hits, hearts and death, the pause
 * menu, the HUD, the camera, the power bar and the fade when leaving. Each test begins from the
 * base constructor's fresh state, usually through StartLevel. Time moves with Frame, Frames and
 * Run, while input is set with SetAxis, Press, Hold, Tap and Push. The private helpers read the
 * player's body and position, the last drawn texture and the heart slots under the camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Finds the last draw call using the named texture, or null when it was not drawn; that null
    /// is how the fade is shown to have finished.
    /// </summary>
    private static GuiCall Drawn(string texture) { return Host.Gui.LastOrDefault(c => c.Texture != null && c.Texture.name == texture); }
    /// <summary>
    /// Both helpers read GameState.Player on each access, so they follow a player that a level load
    /// respawned.
    /// </summary>
    private static Rigidbody2D Body { get { return GameState.Player.GetComponent<Rigidbody2D>(); } }
    private static Vector3 At { get { return GameState.Player.transform.position; } }

    /// <summary>The heart slots as shown: F full, H half, E empty, - hidden.</summary>
    private static string Hearts()
    {
        // The slots hang under the main camera's HealthUI child, so the camera must already carry
        // that hierarchy.
        Transform ui = Camera.main.transform.Find("HealthUI");
        // Each of the ten slots gives the first of Full, Half and Empty whose object is active.
        // For example, Sam's 10 minus 3 damage is 7, which reads FFFHE-----.
        return string.Concat(Enumerable.Range(1, 10).Select(i => ui.Find("HealthSlot" + i)).Select(s =>
            s.Find("Health_Full").gameObject.activeSelf ? 'F' : s.Find("Health_Half").gameObject.activeSelf ? 'H'
            : s.Find("Health_Empty").gameObject.activeSelf ? 'E' : '-'));
    }

    /// <summary>
    /// The melee enemy prefab is placed at height 1, level with the player's start.
    /// </summary>
    private static GameObject EnemyAt(float x) { return (GameObject)Object.Instantiate(Scenes.MeleeEnemy, new Vector3(x, 1, 0), Quaternion.identity); }

    [Fact]
    public void LevelStartSpawnsSelectedCharacterRestoresSavedStateFadesInPlaysMusicAndReturnsToRememberedPosition()
    {
        StartGame();
        GameState.SelectCharacter(CharacterName.Michelle);
        // These values are set after StartGame but before the load, so the level's start must copy
        // them into the new player.
        GameState.CurrentHealth = 5;
        GameState.CurrentPower = 0.5f;
        GameState.SetScore(120);
        Host.LoadScene("Level3");
        // Both clips are requested during the load itself, before any frame has run.
        Assert.Contains(Host.Sounds, s => s.Kind == "song" && s.Clip.name == "Level3 song");
        Assert.Contains(Host.Sounds, s => s.Clip.name == "Level3 intro");
        Host.Frame();

        GameObject player = GameState.Player;
        Assert.Equal("P_Michelle", player.name.Replace("(Clone)", ""));
        Assert.Equal(new Vector3(-20, 1, 0), At);
        Assert.Same(Camera.main.GetComponent<InGameHUD>(), player.GetComponent<Power>().InGameHUD);
        Assert.Equal("Level3", GameState.CurrentLevelName);
        Assert.Equal(5, player.GetComponent<Health>().CurrentHealth);
        Assert.Equal(0.5f, player.GetComponent<Power>().CurrentPower);
        Assert.Contains("120", Texts());
        // The fade alpha goes from 1 to about 0.5 after half a second and is no longer drawn after
        // 1.1 seconds.
        Assert.Equal(1f, Drawn("fade").Color.a, 2);
        Host.Run(0.5f);
        Assert.InRange(Drawn("fade").Color.a, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Null(Drawn("fade"));

        // Leaving with the position remembered and coming back puts the player there again.
        GameState.LoadLevel("Level4", new Vector3(-5, 1, 0), false);
        // Level4 ignores the vector and starts the player at its own x of -20. Coming back to
        // Level3 puts both the player and the camera at the remembered -5.
        Host.Frames(2);
        Assert.Equal(-20f, At.x);
        GameState.LoadLevel("Level3", false);
        Host.Frames(2);
        Assert.Equal(-5f, At.x, 1);
        Assert.Equal(-5f, Camera.main.transform.position.x, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayerRunsAndFlipsJumpsOnlyFromTheGroundDropsThroughPlatformsAndIsSlowedByEnemies()
    {
        StartLevel();
        Host.SetAxis("Horizontal", -1);
        Host.Run(0.5f);
        // Held left for half a second from -20, the player ends between -23.2 and -22.5, about 6
        // units a second. The sprite faces left through a negative x scale.
        Assert.InRange(At.x, -23.2f, -22.5f);
        Assert.Equal(-1f, GameState.Player.transform.localScale.x);
        Host.SetAxis("Horizontal", 0);

        // Jump onto the one-way platform from below; a second press in the air does nothing.
        GameState.Player.transform.position = new Vector3(6, 1, 0);
        Host.Frame();
        Tap("Jump", 10);
        // Velocity is read ten frames into the rise. The second press in the air adds nothing, so
        // velocity only keeps falling.
        float rising = Body.velocity.y;
        Assert.True(rising > 0);
        Tap("Jump", 0);
        Assert.True(Body.velocity.y < rising);
        Host.Run(1.5f);
        // The player lands on the platform top at 3.5. One frame of down drops it back through to
        // the ground at 1.
        Assert.Equal(3.5f, At.y, 1);
        Push("Vertical", -1, 60);
        Assert.Equal(1f, At.y, 1);

        // Walking through an enemy halves the speed.
        Host.SetAxis("Horizontal", 1);
        Host.Frames(3);
        // Walking speed is 6. With an enemy overlapping half a unit ahead, it becomes 3.
        Assert.Equal(6f, Body.velocity.x);
        Host.Build(() => EnemyAt(At.x + 0.5f));
        Host.Frames(3);
        Assert.Equal(3f, Body.velocity.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MeleeHitInRangeTakesEnemyHealthAndAddsPower()
    {
        GameObject player = StartLevel();
        GameObject enemy = null;
        // An enemy one unit in front of the player at -20 is in reach. One swing leaves it at
        // health 2 and adds 0.1 power.
        Host.Build(() => enemy = EnemyAt(-19));
        Tap("Attack", 20);
        Assert.Equal(2, enemy.GetComponent<Health>().CurrentHealth);
        Assert.Equal(0.1f, player.GetComponent<Power>().CurrentPower, 3);

        // Out of range nothing is hit.
        enemy.transform.position = new Vector3(-10, 1, 0);
        Tap("Attack", 40);
        Assert.Equal(2, enemy.GetComponent<Health>().CurrentHealth);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RangedAttackFiresProjectileThatHitsTheEnemyAndAddsPower()
    {
        GameObject player = StartLevel(CharacterName.Josh);
        GameObject enemy = null;
        Host.Build(() => enemy = EnemyAt(-10));
        // Josh's shot travels right toward the enemy ten units ahead and is gone within a second
        // after hitting.
        Tap("Attack", 12);
        GameObject bullet = GameObject.Find("Bullet(Clone)");
        Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 0);
        // Across most of the screen, well within the shot's two seconds.
        Host.Run(1f);
        // Unity's overloaded == is needed here, because a destroyed object compares equal to null
        // while the C# reference is still set.
        Assert.True(bullet == null);
        Assert.Equal(1, enemy.GetComponent<Health>().CurrentHealth);
        Assert.Equal(0.1f, player.GetComponent<Power>().CurrentPower, 3);

        // A shot fired after the kill passes the body: no power for it.
        Tap("Attack", 12);
        Host.Run(1f);
        Assert.Equal(0.2f, player.GetComponent<Power>().CurrentPower, 3);
        Tap("Attack", 12);
        bullet = GameObject.Find("Bullet(Clone)");
        Host.Run(0.3f);
        Assert.True(bullet != null && bullet.transform.position.x > enemy.transform.position.x);
        Assert.Equal(0.2f, player.GetComponent<Power>().CurrentPower, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DamageAndHealingChangeHeartsInvulnerabilityBlocksAndDeathShowsScreenStopsInputAndRelocks()
    {
        GameObject player = StartLevel();
        Health health = player.GetComponent<Health>();
        // Sam's maximum of 10 shows as five full hearts at two points each.
        Assert.Equal("FFFFF-----", Hearts());
        health.TakeDamage(3);
        Assert.Contains(Host.Sounds, s => s.Clip.name == "hurt");
        Host.Frames(2);
        Assert.Equal("FFFHE-----", Hearts());
        // The hurt tint lowers the sprite's green and is back to white twelve frames after the
        // hit.
        Assert.True(player.GetComponent<SpriteRenderer>().color.g < 1);
        Host.Frames(10);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
        // Healing 2 gives 7 + 2 = 9, shown as FFFFH. While invulnerable, 5 damage is ignored and
        // health stays at 9.
        health.Heal(2);
        Assert.Equal("FFFFH-----", Hearts());
        health.SetInvulnerable(true);
        health.TakeDamage(5);
        Assert.Equal(9, health.CurrentHealth);
        health.SetInvulnerable(false);

        // The level is unlocked just before death so the relock at death can be seen; 9 damage
        // from 9 is exactly lethal.
        GameState.UnlockLevel("Boss2");
        health.TakeDamage(9);
        Host.Frame();
        Assert.Equal("EEEEE-----", Hearts());
        Assert.True(GameObject.Find("DeathScreen").activeSelf);
        Assert.False(player.GetComponent<CharacterInputController>().enabled);
        // Death halves the time scale and turns input off, so the held axis below moves nothing.
        // It also relocks the level.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(GameState.IsLevelUnlocked("Boss2"));
        float x = At.x;
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Assert.Equal(x, At.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeathScreenFadesInThenAttackAfterTheDelayContinuesAtCharacterSelectWithScoreRolledBack()
    {
        StartGame();
        GameState.SelectCharacter(CharacterName.Sam);
        // The score is 300 when the level loads and 450 after the increment. Continuing from the
        // death screen goes back to the 300.
        GameState.SetScore(300);
        Host.LoadScene("Level1");
        Host.Run(1.2f);
        GameState.IncrementScore(150);
        GameState.Player.GetComponent<Health>().TakeDamage(100);
        Host.Run(0.5f);
        // Half a second after death the background alpha is 0.2 to 0.3, and an attack then is too
        // early. After 1.6 more seconds it is opaque, and an attack moves on to character select.
        Assert.InRange(Drawn("death background").Color.a, 0.2f, 0.3f);
        Assert.Contains("you are dead", Texts());
        Tap("Attack");
        Assert.Equal("Level1", Host.SceneName);
        Host.Run(1.6f);
        Assert.True(Drawn("death background").Color.a >= 1f);
        Tap("Attack", 1);
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        Assert.Equal(300, GameState.Score);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscapePausesAndResumesMenuOpensOptionsAndSaveAndExitSavesAndLoadsMainMenu()
    {
        // The options open with volume 6. One push left makes it 5, which is written to prefs when
        // Escape leaves options.
        PlayerPrefs.SetInt("volume", 6);
        PlayerPrefs.SetInt("brightness", 5);
        GameObject player = StartLevel();
        Tap("Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(player.GetComponent<CharacterInputController>().enabled);
        // Paused: the time scale is 0, input is off and resume is selected. Jump on resume undoes
        // all three.
        Assert.Equal(new[] { "resume" }, TextsIn(GUIState.SelectedItemColor));
        Tap("Jump");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.GetComponent<CharacterInputController>().enabled);
        Assert.DoesNotContain("resume", Texts());

        Tap("Escape");
        // Down and then Attack open options, the second pause item. Escape returns to the pause
        // menu, which is still paused.
        Push("Vertical", -1);
        Tap("Attack");
        Assert.Contains("gamma: ", Texts());
        Push("Horizontal", -1);
        Tap("Escape");
        Assert.Equal(5, PlayerPrefs.GetInt("volume"));
        Assert.Equal(new[] { "resume" }, TextsIn(GUIState.SelectedItemColor));
        Assert.Equal(0f, Time.timeScale);

        // Two downs from resume reach save and exit. It stores the current level, then loads the
        // main menu at normal time.
        Push("Vertical", -1);
        Push("Vertical", -1);
        Tap("Jump", 1);
        Assert.Equal("MainMenu", Host.SceneName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Level1", PlayerPrefs.GetString("level"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HudPowerBarEasesAndTurnsFullColourScoreCountsUpAndFadingMessageRisesFadesAndGoes()
    {
        GameObject player = StartLevel();
        InGameHUD hud = Camera.main.GetComponent<InGameHUD>();
        // Half power eases to a bar 15 wide within a second. Full power draws a quarter of the
        // screen width in the filled colour on the next frame.
        player.GetComponent<Power>().SetCurrentPower(0.5f);
        Host.Run(1f);
        Assert.Equal(15f, Drawn("bar").Rect.width, 0);
        Assert.Equal(hud.PowerBarColor, Drawn("bar").Color);
        player.GetComponent<Power>().SetCurrentPower(1f);
        Host.Frame();
        Assert.Equal(GUIState.ScreenWidth / 4, Drawn("bar").Rect.width);
        Assert.Equal(hud.PowerBarFilledColor, Drawn("bar").Color);

        // Walk into the candy: +100, counted up one a frame, and a message that rises and fades.
        Host.SetAxis("Horizontal", 1);
        while (GameState.Score == 0) Host.Frame();
        Host.SetAxis("Horizontal", 0);
        Host.Frames(10);
        Assert.Contains("11", Texts());
        GuiCall message = Host.Gui.Single(c => c.Text == "+100");
        Host.Run(1.5f);
        Assert.Contains("100", Texts());
        GuiCall later = Host.Gui.Single(c => c.Text == "+100");
        // A smaller y means higher on screen. The message also grows more transparent, and by 3.1
        // seconds it and its message object are gone.
        Assert.True(later.Rect.y < message.Rect.y && later.Color.a < message.Color.a);
        Host.Run(1.6f);
        Assert.DoesNotContain("+100", Texts());
        Assert.Null(GameObject.Find("message"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CameraFollowsWithLookAheadAtFixedHeightClampedToEdgesAndShakes()
    {
        StartLevel();
        Transform cam = Camera.main.transform;
        Host.SetAxis("Horizontal", 1);
        // Running right with a jump, the camera leads the player by 3 to 5 units at a fixed height
        // of 4.5. Turning left swaps the lead, and standing still settles it 5 units behind the
        // last way the player ran.
        Tap("Jump", 120);
        Assert.InRange(cam.position.x - At.x, 3f, 5f);
        Assert.Equal(4.5f, cam.position.y);
        Host.SetAxis("Horizontal", -1);
        Host.Run(1f);
        Assert.InRange(cam.position.x - At.x, -5f, -3f);
        Host.SetAxis("Horizontal", 0);
        Host.Run(1f);
        Assert.Equal(At.x - 5, cam.position.x, 2);

        // Near the right edge the camera stops at 30 − 2 minus its half width, which is the
        // orthographic size times the aspect.
        GameState.Player.transform.position = new Vector3(25, 1, 0);
        Host.SetAxis("Horizontal", 0);
        Host.Run(2f);
        float right = cam.position.x;
        Assert.Equal(30 - 2 - Camera.main.orthographicSize * Camera.main.aspect, right, 3);

        // A major shake moves the height within 0.2 of 4.5, and it is over within 0.4 seconds.
        GameState.ScreenShakeMajor();
        Host.Frame();
        Assert.NotEqual(4.5f, cam.position.y);
        Assert.InRange(cam.position.y, 4.3f, 4.7f);
        Host.Run(0.4f);
        Assert.Equal(4.5f, cam.position.y);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PowerIgnoresZeroRestoresFullSilentlyFillsOnceByHitsAndEmptyingDrainsTheBarFaster()
    {
        GameObject player = StartLevel();
        Power power = player.GetComponent<Power>();
        InGameHUD hud = Camera.main.GetComponent<InGameHUD>();
        // Values above 1 clamp to full without the full sound. Zero is ignored, so the bar stays
        // full.
        power.SetCurrentPower(2f);
        Assert.Equal(1f, power.CurrentPower);
        Assert.Empty(Host.Sounds);
        power.SetCurrentPower(0);
        Assert.True(power.IsFull);

        // Emptying drains the bar: a second later it is 45 short of a quarter screen, in the
        // normal colour, and IsEmpty holds. Nine hits are then short of full, the tenth fills it
        // with one sound, and an eleventh neither overfills nor sounds again.
        power.EmptyBar();
        Host.Run(1f);
        Assert.Equal(GUIState.ScreenWidth / 4 - 45, Drawn("bar").Rect.width, 0);
        Assert.Equal(hud.PowerBarColor, Drawn("bar").Color);
        Assert.True(power.IsEmpty);
        for (int i = 0; i < 9; i++) power.SuccessfulHit();
        Assert.False(power.IsFull);
        power.SuccessfulHit();
        Assert.True(power.IsFull);
        Assert.Single(Host.Sounds, s => s.Clip.name == "power full");
        power.SuccessfulHit();
        Assert.Single(Host.Sounds, s => s.Clip.name == "power full");
        Assert.Equal(1f, power.CurrentPower);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HeartsFollowTheCharactersMaximumHealingStopsAtItAndOverkillShowsAllEmpty()
    {
        GameObject player = StartLevel(CharacterName.Michelle);
        Health health = player.GetComponent<Health>();
        // Michelle's maximum of 14 shows seven hearts. Healing stops at 14, and 20 damage past
        // zero still shows seven empty hearts.
        Assert.Equal("FFFFFFF---", Hearts());
        health.TakeDamage(1);
        health.Heal(5);
        Assert.Equal(14, health.CurrentHealth);
        Assert.Equal("FFFFFFF---", Hearts());
        health.TakeDamage(20);
        Host.Frame();
        Assert.Equal("EEEEEEE---", Hearts());
        Assert.True(GameObject.Find("DeathScreen").activeSelf);
        Assert.Empty(Host.Errors);

        // An odd maximum ends in a half heart.
        GameState.Characters[(int)CharacterName.Sam].GetComponent<Health>().MaxHealth = 9;
        StartLevel();
        Assert.Equal("FFFFH-----", Hearts());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GroundedAttackRootsThePlayerAirAttackKeepsMomentumAndDownOnSolidGroundDoesNothing()
    {
        StartLevel();
        Host.SetAxis("Horizontal", 1);
        Host.Hold("Attack");
        Host.Frames(3);
        // Attacking on the ground holds x velocity at 0 even with right held. The same attack in
        // the air keeps speed 6.
        Assert.Equal(0f, Body.velocity.x);
        Host.Release("Attack");
        Tap("Jump", 5);
        Host.Hold("Attack");
        Host.Frames(3);
        Assert.Equal(6f, Body.velocity.x);
        Host.Release("Attack");
        Host.SetAxis("Horizontal", 0);
        Host.Run(2f);
        // On the solid Ground layer, down does not take the player below y 1.
        Push("Vertical", -1, 30);
        Assert.Equal(1f, At.y, 2);
        Assert.Equal(LayerMask.NameToLayer("Ground"), GameObject.Find("Ground").layer);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LeavingFadesOutOverOneRealSecondAtSlowTimeThenLoadsAtNormalSpeed()
    {
        StartLevel();
        GameState.LoadLevel("Level2");
        // Time slows to 0.1 while the fade runs. Half a second in it is half dark and the scene is
        // unchanged; after 1.05 seconds Level2 is loaded at time scale 1.
        Host.Run(0.5f);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.InRange(Drawn("fade").Color.a, 0.4f, 0.6f);
        Assert.Equal("Level1", Host.SceneName);
        Host.Run(0.55f);
        Assert.Equal("Level2", Host.SceneName);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }
}
