/*
 * Walks the player through level objects in a quiet level and checks what each does: pickups,
 * score blockers, dialogue triggers, on and off switches, contact damage, death reactions, doors
 * and rescued characters. Each test builds its objects inside Host.Build, mostly 1 × 2 boxes from
 * Trigger. It then drives the Horizontal axis or taps buttons and reads GameState, the scene name,
 * screen text and object state. Turn waits out the dialogue input delay before pressing, and
 * StepBackAndIn re-enters whatever stands to the right. Several tests reload a level to see what
 * stays gone and what comes back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>A level with its first spawned enemy taken away, so nothing walks into the test.</summary>
    private static GameObject Trigger(string name, float x, float y = 1)
    {
        // A 1 × 2 box at (x, y) on layer 0, untagged, with the trailing flag set. The tests attach
        // trigger components to these boxes.
        return Scenes.Box(name, x, y, 1, 2, 0, "Untagged", true);
    }

    private static ScoreBlocker Blocker(float x, int score, string item, bool destroy = true)
    {
        // Asks for the given score and item and says "need more" while either is lacking.
        // DestroyWhenDone chooses between removing the blocker and leaving it standing as a
        // trigger.
        return Scenes.Add<ScoreBlocker>(Scenes.Box("Blocker", x, 1, 1, 2), b => { b.RequiredScore = score; b.RequiredItem = item; b.Dialogue = "need more"; b.DestroyWhenDone = destroy; });
    }

    /// <summary>Presses a button once the dialogue's input delay is over.</summary>
    private static void Turn(string button = "Jump")
    {
        Host.Run(1.1f);
        Tap(button);
    }

    // J27
    [Fact]
    public void WalkingRightHealsTakesCandyPassesItsBlockerAndPowerFillsAndCandyStaysGoneAfterReload()
    {
        GameObject player = StartQuietLevel();
        Health health = player.GetComponent<Health>();
        // Health starts at 3 so that the heart's gain shows: 3 becomes 7.
        health.SetCurrentHealth(3);
        ScoreBlocker blocker = null;
        // The blocker at -5 needs 100 score and the candy, and the walk right picks up both before
        // reaching it.
        Host.Build(() => blocker = Blocker(-5, 100, "candy"));

        Host.SetAxis("Horizontal", 1);
        Host.Run(3);

        Assert.Equal(7, health.CurrentHealth);
        Assert.Equal(100, GameState.Score);
        Assert.True(GameState.HasItem("candy"));
        Assert.True(blocker == null);
        Assert.True(player.transform.position.x > -4);
        Assert.Null(GameObject.Find("Heart"));

        Host.SetAxis("Horizontal", 0);
        // Moving the player onto the power-up at (6, 3) fills the bar, and the power-up vanishes.
        player.transform.position = new Vector3(6, 3, 0);
        Host.Frames(2);
        Assert.True(player.GetComponent<Power>().IsFull);
        Assert.Null(GameObject.Find("PowerUp"));

        // After a reload the taken candy stays gone, while the heart is back.
        Host.LoadScene("Level1");
        Host.Frame();
        Assert.Null(GameObject.Find("Candy"));
        Assert.NotNull(GameObject.Find("Heart"));
        Assert.Empty(Host.Errors);
    }

    // J28
    [Fact]
    public void DialogueLinesPauseTheGameTurnOnlyAfterTheDelayThenAllResumesAndTheTriggerStaysGone()
    {
        GameObject player = StartQuietLevel();
        var input = player.GetComponent<CharacterInputController>();
        Host.Build(() => Scenes.Add<MultiLineDialogueTrigger>(Trigger("Talk", -18), t => t.Dialogues = new[] { "who goes there?", "a friend." }));

        Host.SetAxis("Horizontal", 1);
        Host.Frames(20);
        float x = player.transform.position.x;
        Assert.Equal(0f, Time.timeScale);
        Assert.False(input.enabled);
        Assert.Contains("who goes there?", Texts());

        // A press during the input delay leaves the first line up. After the delay, Attack turns
        // to the second line, and the player has not moved meanwhile.
        Tap("Jump", 20);
        Assert.Contains("who goes there?", Texts());
        Turn("Attack");
        Assert.Contains("a friend.", Texts());
        Assert.Equal(x, player.transform.position.x);

        // Special closes the last line: time and input return, and the player walks on. The
        // trigger removes itself and is still removed after a reload.
        Tap("Special");
        Assert.DoesNotContain("a friend.", Texts());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(input.enabled);
        Host.Frames(10);
        Assert.True(player.transform.position.x > x + 0.5f);
        Assert.Null(GameObject.Find("Talk"));

        Host.LoadScene("Level1");
        Host.Build(() => Scenes.Add<MultiLineDialogueTrigger>(Trigger("Talk", -18), t => t.Dialogues = new[] { "who goes there?" }));
        Host.Frame();
        Assert.Null(GameObject.Find("Talk"));
        Assert.Empty(Host.Errors);
    }

    // J29
    [Fact]
    public void EnteringSwitchesObjectsContactDamageHurtsBothSidesAndADeathSwitchesItsObjects()
    {
        GameObject player = StartQuietLevel();
        GameObject wall = null, lamp = null, door = null, bars = null, guard = null;
        Host.Build(() =>
        {
            wall = new GameObject("Wall");
            lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            // The switch turns the wall off and the lamp on once, then removes itself.
            Scenes.Add<OnOffTrigger>(Trigger("Switch", -18), t => { t.ObjectsToTurnOff = new[] { wall }; t.ObjectsToTurnOn = new[] { lamp }; t.PlayOnce = true; });
            // With IsPlayer false these thorns hurt the player, taking health from 10 to 7.
            Scenes.Add<DamageOnEnter>(Trigger("Thorns", -16), d => { d.IsPlayer = false; d.Damage = 3; });

            guard = Scenes.Box("Guard", 10, 1, 1, 2, 0, "Enemy");
            Scenes.Add<Rigidbody2D>(guard);
            Scenes.Add<Health>(guard, h => h.MaxHealth = 2);
            door = new GameObject("Door");
            door.SetActive(false);
            bars = new GameObject("Bars");
            Scenes.Add<EnableOnDeath>(guard, e => e.ObjectsToEnable = new[] { door });
            Scenes.Add<DestroyOnDeath>(guard, d => d.ObjectsToDestroy = new[] { bars });
            // The guard (2 health) stands on spikes with IsPlayer true that deal 2. It dies
            // without the player reaching it, and its death enables the door and destroys the
            // bars.
            Scenes.Add<DamageOnEnter>(Trigger("Spikes", 10), d => { d.IsPlayer = true; d.Damage = 2; });
        });

        Host.SetAxis("Horizontal", 1);
        Host.Run(1);

        Assert.False(wall.activeSelf);
        Assert.True(lamp.activeSelf);
        Assert.Null(GameObject.Find("Switch"));
        Assert.Equal(7, player.GetComponent<Health>().CurrentHealth);
        Assert.Equal(0, guard.GetComponent<Health>().CurrentHealth);
        Assert.True(door.activeSelf);
        // Unity's == reports the destroyed bars as null.
        Assert.True(bars == null);
        Assert.Empty(Host.Errors);
    }

    // J30
    [Fact]
    public void UpInsideASublevelDoorCarriesHealthAndPowerFadesLoadsItAndTheWayBackReturnsToTheDoor()
    {
        GameObject player = StartQuietLevel();
        player.GetComponent<Health>().SetCurrentHealth(6);
        // These values must be carried into the sublevel and back into the player there.
        player.GetComponent<Power>().SetCurrentPower(0.5f);
        GameObject arrow = null;
        Host.Build(() =>
        {
            GameObject door = Trigger("Door", -16);
            arrow = Scenes.Child(door, "Arrow", 0, 2);
            Scenes.Add<SublevelTransition>(door, s => { s.LevelToTransitionTo = "Level3"; s.Indicator = arrow; });
        });
        // Up away from the door does nothing, and the arrow stays hidden.
        Push("Vertical", 1);
        Assert.False(arrow.activeSelf);

        Host.SetAxis("Horizontal", 1);
        // Thirty-five frames right and then a stop leave the player inside the door at -16, where
        // the arrow shows.
        Host.Frames(35);
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.True(arrow.activeSelf);
        // Up inside the door slows time to 0.1 and stores health and power in GameState. The load
        // comes between 0.5 s and 1.1 s later.
        Push("Vertical", 1, 0);
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.Equal(6, GameState.CurrentHealth);
        Assert.Equal(0.5f, GameState.CurrentPower);
        Host.Run(0.5f);
        Assert.Equal("Level1", Host.SceneName);
        Host.Run(0.6f);
        Assert.Equal("Level3", Host.SceneName);
        Host.Frame();
        Assert.Equal(6, GameState.Player.GetComponent<Health>().CurrentHealth);
        Assert.Equal(0.5f, GameState.Player.GetComponent<Power>().CurrentPower);

        // The exit at -20 leads back to Level1, which places the player at the door's x = -16 and
        // not at the level start.
        Host.Build(() => Scenes.Add<LevelTransition>(Trigger("Exit", -20), t => t.LevelToTransitionTo = MajorLevel.Level1));
        Host.Run(1.2f);
        Assert.Equal("Level1", Host.SceneName);
        Host.Frame();
        Assert.Equal(-16f, GameState.Player.transform.position.x, 1);
        Assert.Empty(Host.Errors);
    }

    // J31
    [Fact]
    public void ARescuedCharacterUnlocksOnlyAfterItsGuardianDiesRunsOffFadingAndIsGoneNextLoad()
    {
        GameObject player = StartQuietLevel();
        GameObject guard = null, josh = null;
        Host.Build(() =>
        {
            // The guard stands at x = 20, away from the walk, so passing Josh does not rescue him
            // while it lives.
            guard = (GameObject)Object.Instantiate(Scenes.MeleeEnemy, new Vector3(20, 1, 0), Quaternion.identity);
            josh = Trigger("Josh", -17);
            Scenes.Add<LockedCharacter>(josh, l => { l.CharacterName = CharacterName.Josh; l.EnemyProtector = guard; l.RescueSound = Scenes.Clip("rescued"); });
            josh.GetComponent<Rigidbody2D>().isKinematic = true;
        });

        Host.SetAxis("Horizontal", 1);
        Host.Run(1);
        Assert.True(player.transform.position.x > -15);
        Assert.False(GameState.IsCharacterUnlocked(CharacterName.Josh));

        // Spikes dealing 5 under the guard exceed the melee enemy's 3 health; its death unlocks
        // Josh and shows the rescue line.
        Host.Build(() => Scenes.Add<DamageOnEnter>(Trigger("Spikes", guard.transform.position.x), d => d.Damage = 5));
        Host.SetAxis("Horizontal", -1);
        Host.Run(0.5f);
        Assert.True(GameState.IsCharacterUnlocked(CharacterName.Josh));
        Assert.Contains("character rescued: josh!", Texts());
        Host.SetAxis("Horizontal", 0);
        // Closing the line sends Josh running at 3 units a second while his sprite fades, and he
        // is gone a second later.
        Turn();
        Assert.Equal(3f, josh.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(josh.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Host.Run(1);
        Assert.True(josh == null);

        // A new LockedCharacter for the already unlocked Josh removes itself on its first frame.
        Host.Build(() => josh = Scenes.Add<LockedCharacter>(Trigger("Josh", 10), l => l.CharacterName = CharacterName.Josh).gameObject);
        Host.Frame();
        Assert.True(josh == null);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Walks off to the left and back into whatever stands to the right, then stops.</summary>
    private static void StepBackAndIn()
    {
        Host.SetAxis("Horizontal", -1);
        Host.Frames(10);
        Host.SetAxis("Horizontal", 1);
        Host.Frames(25);
        Host.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void AScoreBlockerStopsThePlayerUntilScoreAndItemAreBothMetThenTurnsToATrigger()
    {
        GameObject player = StartQuietLevel();
        ScoreBlocker blocker = null;
        Host.Build(() => blocker = Blocker(-18, 100, "candy", false));
        // Two rounds, first with neither requirement and then with the score only. Each time the
        // player is held left of -18.9, the line shows and is closed, and one requirement is then
        // granted.
        for (int step = 0; step < 2; step++)
        {
            StepBackAndIn();
            Assert.True(player.transform.position.x < -18.9f);
            Assert.Contains("need more", Texts());
            Turn("Attack");
            if (step == 0) GameState.SetScore(100); else GameState.GainItem("candy");
        }
        // With both requirements met, the ScoreBlocker component is gone. Because DestroyWhenDone
        // is false, its object stays, with a trigger collider the player walks through.
        StepBackAndIn();
        Assert.True(blocker == null);
        Assert.True(GameObject.Find("Blocker").GetComponent<BoxCollider2D>().isTrigger);
        Host.SetAxis("Horizontal", 1);
        Host.Frames(20);
        Assert.True(player.transform.position.x > -17);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ABossKeyUnlocksItsAreaWithTextAndIsGoneAtLoadWhileARepeatSweetReturnsAndCandyIsKeptPerScene()
    {
        GameObject player = StartQuietLevel();
        System.Action build = () =>
        {
            // The key unlocks Boss2 and shows its text. The sweet at -16 gives 10 and, with
            // SpawnOnce false, comes back each load.
            Collectible key = Scenes.Pickup("Key", new Vector3(-18, 0.5f, 0), 0, false, false).transform.Find("Item").GetComponent<Collectible>();
            key.UnlockLevel = true; key.LevelToUnlock = BossLevel.Boss2; key.PickupText = "the gate is open";
            Scenes.Add<ScoreTrigger>(Scenes.Box("Sweet", -16, 0.5f, 0.5f, 0.5f), t => { t.ScoreValue = 10; t.SpawnOnce = false; });
        };
        Host.Build(build);
        Host.SetAxis("Horizontal", 1);
        Host.Frames(20);
        Assert.True(GameState.IsLevelUnlocked("Boss2"));
        Assert.Contains("the gate is open", Texts());
        Turn("Attack");
        Host.Frames(30);
        Assert.Equal(10, GameState.Score);
        Host.SetAxis("Horizontal", 0);
        // Moving the player to x = -8 adds 100 more, for 110.
        player.transform.position = new Vector3(-8, 1, 0);
        Host.Frames(2);
        Assert.Equal(110, GameState.Score);

        // After a reload the key stays gone and the sweet returns; Level2 still has its own candy
        // although Level1's was taken.
        Host.LoadScene("Level1");
        Host.Build(build);
        Host.Frame();
        Assert.Null(GameObject.Find("Key"));
        Assert.NotNull(GameObject.Find("Sweet"));
        Host.LoadScene("Level2");
        Host.Frame();
        Assert.NotNull(GameObject.Find("Candy"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeathLinesComeAtDeathOrAtRemovalButNotAtUnloadAndARepeatTriggerSpeaksItsOverrideEachEntry()
    {
        StartQuietLevel();
        Host.Build(() =>
        {
            // The guards at 5 and 10 stand on spikes and die at once: "argh" speaks at death, and
            // "later" waits for its guard's removal. The guard at 15 has no spikes and only goes
            // at unload, where "never" must not show.
            foreach (var (x, delay, line) in new[] { (5f, false, "argh"), (10f, true, "later"), (15f, true, "never") })
            {
                GameObject guard = Scenes.Box("Guard", x, 1, 1, 2, 0, "Enemy");
                Scenes.Add<Rigidbody2D>(guard);
                Scenes.Add<Health>(guard, h => h.MaxHealth = 1);
                Scenes.Add<DialogueOnDeath>(guard, d => { d.Delay = delay; d.Dialogue = line; });
                Scenes.Add<DestroyOnDeath>(guard, d => d.ObjectsToDestroy = new[] { guard });
                if (x < 15) Scenes.Add<DamageOnEnter>(Trigger("Spikes", x), d => d.Damage = 1);
            }
            GameObject talk = Trigger("Talk", -18);
            // On each entry this repeating trigger speaks the mobile override instead of its own
            // line.
            Scenes.Add<DialogueTrigger>(talk, t => { t.Dialogue = "press up"; t.PlayOnce = false; });
            Scenes.Add<DialogueMobileOverride>(talk, m => m.NewDialogue = "tap the arrow");
        });
        Host.Frames(2);
        Assert.Contains("argh", Texts());
        Turn("Attack");
        Assert.Contains("later", Texts());
        Tap("Attack");
        Assert.Equal(1f, Time.timeScale);

        for (int entry = 0; entry < 2; entry++)
        {
            StepBackAndIn();
            Assert.Contains("tap the arrow", Texts());
            Turn("Attack");
        }
        Host.LoadScene("Level1");
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("never", Texts());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnOffSwitchesRepeatUnlessPlayOnceAnObjectInBothListsEndsOnAndPlayersSpikesSparePlayers()
    {
        GameObject player = StartQuietLevel();
        GameObject a = null, b = null, c = null;
        Host.Build(() =>
        {
            a = new GameObject("A"); b = new GameObject("B"); c = new GameObject("C");
            a.SetActive(false);
            // On and Both repeat, while Off plays once. Both holds c in its off and on lists, and
            // c ends on. The spikes deal 5 yet leave the player at 10.
            Scenes.Add<OnTrigger>(Trigger("On", -18.5f), t => t.ObjectToTurnOn = a);
            Scenes.Add<OffTrigger>(Trigger("Off", -17), t => { t.ObjectToTurnOff = b; t.PlayOnce = true; });
            Scenes.Add<OnOffTrigger>(Trigger("Both", -15.5f), t => t.ObjectsToTurnOff = t.ObjectsToTurnOn = new[] { c });
            Scenes.Add<DamageOnEnter>(Trigger("Spikes", -14), d => d.Damage = 5);
        });
        Host.SetAxis("Horizontal", 1);
        Host.Run(1.2f);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.True(c.activeSelf);
        Assert.Null(GameObject.Find("Off"));
        Assert.Equal(10, player.GetComponent<Health>().CurrentHealth);

        // With a and b reset, walking back lets On switch a again, while the removed Off leaves b
        // on.
        a.SetActive(false);
        b.SetActive(true);
        Host.SetAxis("Horizontal", -1);
        Host.Run(1.2f);
        Assert.True(a.activeSelf);
        Assert.True(b.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossAndMenuDoorsLoadTheirScenesAfterTheFadeRememberingNoDoorAndAutoLoadLoadsWhenTurnedOn()
    {
        StartQuietLevel();
        // The boss door loads Boss3 only after the fade: the scene is still Level1 at 0.3 s and
        // Boss3 by 1.5 s, with no door position saved.
        Host.Build(() => Scenes.Add<BossTransition>(Trigger("BossDoor", -18), t => t.LevelToTransitionTo = BossLevel.Boss3));
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.3f);
        Host.SetAxis("Horizontal", 0);
        Assert.Equal("Level1", Host.SceneName);
        Host.Run(1.2f);
        Assert.Equal("Boss3", Host.SceneName);
        Host.Frame();
        Assert.False(GameState.LevelStateSaved);

        Host.Build(() => Scenes.Add<MenuTransition>(Trigger("MenuDoor", -20)));
        Host.Run(1.2f);
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        GameObject loader = null;
        Host.Build(() =>
        {
            loader = new GameObject("Loader");
            // While inactive, the loader loads nothing; it loads Intro on the first frame after it
            // is switched on.
            loader.SetActive(false);
            Scenes.Add<AutoLoadScene>(loader, l => l.SceneToLoad = "Intro");
        });
        Host.Frames(2);
        Assert.Equal("CharacterSelectMenu", Host.SceneName);
        loader.SetActive(true);
        Host.Frame();
        Assert.Equal("Intro", Host.SceneName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALockedCharacterWithoutAGuardianIsRescuedAtOnceAndRunsTheWayItFaces()
    {
        StartQuietLevel();
        GameObject chris = null;
        Host.Build(() =>
        {
            chris = Trigger("Chris", -18);
            // Chris faces left through the negative x scale and has no guardian. He is rescued on
            // touch and runs at -2.
            chris.transform.localScale = new Vector3(-1, 1, 1);
            Scenes.Add<LockedCharacter>(chris, l => { l.CharacterName = CharacterName.Chris; l.RunSpeed = 2; });
            chris.GetComponent<Rigidbody2D>().isKinematic = true;
        });
        Host.SetAxis("Horizontal", 1);
        Host.Frames(20);
        Assert.True(GameState.IsCharacterUnlocked(CharacterName.Chris));
        Assert.Equal(-2f, chris.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Contains("character rescued: chris!", Texts());
        Assert.Empty(Host.Errors);
    }
}
