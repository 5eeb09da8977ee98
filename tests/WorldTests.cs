using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>A level with its first spawned enemy taken away, so nothing walks into the test.</summary>
    private static GameObject Level()
    {
        GameObject player = StartLevel();
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) Object.Destroy(enemy);
        Host.Frame();
        return player;
    }

    private static GameObject Trigger(string name, float x, float y = 1)
    {
        return Scenes.Box(name, x, y, 1, 2, 0, "Untagged", true);
    }

    private static ScoreBlocker Blocker(float x, int score, string item, bool destroy = true)
    {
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
        GameObject player = Level();
        Health health = player.GetComponent<Health>();
        health.SetCurrentHealth(3);
        ScoreBlocker blocker = null;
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
        player.transform.position = new Vector3(6, 3, 0);
        Host.Frames(2);
        Assert.True(player.GetComponent<Power>().IsFull);
        Assert.Null(GameObject.Find("PowerUp"));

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
        GameObject player = Level();
        var input = player.GetComponent<CharacterInputController>();
        Host.Build(() => Scenes.Add<MultiLineDialogueTrigger>(Trigger("Talk", -18), t => t.Dialogues = new[] { "who goes there?", "a friend." }));

        Host.SetAxis("Horizontal", 1);
        Host.Frames(20);
        float x = player.transform.position.x;
        Assert.Equal(0f, Time.timeScale);
        Assert.False(input.enabled);
        Assert.Contains("who goes there?", Texts());

        Tap("Jump", 20);
        Assert.Contains("who goes there?", Texts());
        Turn("Attack");
        Assert.Contains("a friend.", Texts());
        Assert.Equal(x, player.transform.position.x);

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
        GameObject player = Level();
        GameObject wall = null, lamp = null, door = null, bars = null, guard = null;
        Host.Build(() =>
        {
            wall = new GameObject("Wall");
            lamp = new GameObject("Lamp");
            lamp.SetActive(false);
            Scenes.Add<OnOffTrigger>(Trigger("Switch", -18), t => { t.ObjectsToTurnOff = new[] { wall }; t.ObjectsToTurnOn = new[] { lamp }; t.PlayOnce = true; });
            Scenes.Add<DamageOnEnter>(Trigger("Thorns", -16), d => { d.IsPlayer = false; d.Damage = 3; });

            guard = Scenes.Box("Guard", 10, 1, 1, 2, 0, "Enemy");
            Scenes.Add<Rigidbody2D>(guard);
            Scenes.Add<Health>(guard, h => h.MaxHealth = 2);
            door = new GameObject("Door");
            door.SetActive(false);
            bars = new GameObject("Bars");
            Scenes.Add<EnableOnDeath>(guard, e => e.ObjectsToEnable = new[] { door });
            Scenes.Add<DestroyOnDeath>(guard, d => d.ObjectsToDestroy = new[] { bars });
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
        Assert.True(bars == null);
        Assert.Empty(Host.Errors);
    }

    // J30
    [Fact]
    public void UpInsideASublevelDoorCarriesHealthAndPowerFadesLoadsItAndTheWayBackReturnsToTheDoor()
    {
        GameObject player = Level();
        player.GetComponent<Health>().SetCurrentHealth(6);
        player.GetComponent<Power>().SetCurrentPower(0.5f);
        GameObject arrow = null;
        Host.Build(() =>
        {
            GameObject door = Trigger("Door", -16);
            arrow = Scenes.Child(door, "Arrow", 0, 2);
            Scenes.Add<SublevelTransition>(door, s => { s.LevelToTransitionTo = "Level3"; s.Indicator = arrow; });
        });
        Push("Vertical", 1);
        Assert.False(arrow.activeSelf);

        Host.SetAxis("Horizontal", 1);
        Host.Frames(35);
        Host.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.True(arrow.activeSelf);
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
        GameObject player = Level();
        GameObject guard = null, josh = null;
        Host.Build(() =>
        {
            guard = (GameObject)Object.Instantiate(Scenes.MeleeEnemy, new Vector3(20, 1, 0), Quaternion.identity);
            josh = Trigger("Josh", -17);
            Scenes.Add<LockedCharacter>(josh, l => { l.CharacterName = CharacterName.Josh; l.EnemyProtector = guard; l.RescueSound = Scenes.Clip("rescued"); });
            josh.GetComponent<Rigidbody2D>().isKinematic = true;
        });

        Host.SetAxis("Horizontal", 1);
        Host.Run(1);
        Assert.True(player.transform.position.x > -15);
        Assert.False(GameState.IsCharacterUnlocked(CharacterName.Josh));

        Host.Build(() => Scenes.Add<DamageOnEnter>(Trigger("Spikes", guard.transform.position.x), d => d.Damage = 5));
        Host.SetAxis("Horizontal", -1);
        Host.Run(0.5f);
        Assert.True(GameState.IsCharacterUnlocked(CharacterName.Josh));
        Assert.Contains("character rescued: josh!", Texts());
        Host.SetAxis("Horizontal", 0);
        Turn();
        Assert.Equal(3f, josh.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(josh.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Host.Run(1);
        Assert.True(josh == null);

        Host.Build(() => josh = Scenes.Add<LockedCharacter>(Trigger("Josh", 10), l => l.CharacterName = CharacterName.Josh).gameObject);
        Host.Frame();
        Assert.True(josh == null);
        Assert.Empty(Host.Errors);
    }
}
