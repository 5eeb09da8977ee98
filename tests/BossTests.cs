/*
 * Drives each special enemy AI through its behaviour in a quiet level: every test builds the enemy
 * in code, advances the simulated clock with Host.Run, Host.Frame and held or pressed inputs, and
 * asserts on positions, velocities, health, particles, sounds, texts and recorded GUI calls.
 * Enemy<T> assembles the components these AIs share and lets each test set the AI's own fields
 * before it wakes; Pig and Jack add the children and prefabs their AIs need.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>An enemy as its prefab holds it: body, feet, health, movement at the given speed,
    /// optionally a melee attack with its range child, and the AI; set runs before it wakes.</summary>
    private static T Enemy<T>(float x, Action<T> set, int health = 3, float speed = 2f, bool melee = true) where T : AI
    {
        T ai = null;
        Host.Build(() =>
        {
            GameObject go = Scenes.Box(typeof(T).Name, x, 1, 1, 2, LayerMask.NameToLayer("Enemy"), "Enemy");
            Scenes.Add<SpriteRenderer>(go);
            Scenes.Add<Rigidbody2D>(go);
            Scenes.Child(go, "GroundCheck", 0, -1);
            Scenes.Add<Health>(go, h => h.MaxHealth = health);
            Scenes.Add<ColorFlash>(go);
            Scenes.Add<CharacterMovementController>(go, m =>
            {
                // The mask holds bits, not an index: the Ground layer n is selected by 1 << n,
                // while passing n itself would select other layers.
                Host.SetField(m, "m_WhatIsGround", (LayerMask)(1 << LayerMask.NameToLayer("Ground")));
                Host.SetField(m, "m_MaxSpeed", speed);
            });
            if (melee)
            {
                GameObject range = Scenes.Child(go, "AttackRange", 1.2f, 0);
                MeleeAttackLogic logic = Scenes.Add<MeleeAttackLogic>(go, l => l.AttackRange = range.transform);
                Scenes.Add<CharacterAttackController>(go, a => { a.AttackDamage = 1; a.AttackSpeed = 2; a.DealDamageFrame = 2; a.AttackLogicHandler = logic; });
            }
            // The AI goes on last so the components it uses are already present, and set fills its
            // fields before it wakes.
            ai = Scenes.Add<T>(go);
            set(ai);
        });
        return ai;
    }

    private static int Hp(GameObject go) { return go.GetComponent<Health>().CurrentHealth; }
    private static float X(Component c) { return c.transform.position.x; }
    private static float X(GameObject go) { return go.transform.position.x; }

    private static GameObject Pig(float x, out PigBitchAI pig)
    {
        GameObject hit = null;
        // Returns the contact-damage child so tests can watch it switch on for a charge and off
        // after it. Each pair setting has equal components; the pig test's times fit a one-second
        // wait and 5 units covered at 5 per second.
        pig = Enemy<PigBitchAI>(x, p =>
        {
            p.TimeBetweenCharges = new Vector2(1, 1); p.ChargeSpeed = new Vector2(5, 5); p.ChargeDistance = new Vector2(5, 5);
            hit = Scenes.Child(p.gameObject, "DamageOnEnter");
            Scenes.Add<BoxCollider2D>(hit, c => { c.size = new Vector2(1.4f, 2); c.isTrigger = true; });
            Scenes.Add<DamageOnEnter>(hit, d => { d.IsPlayer = false; d.Damage = 2; });
            p.DamageOnEnterObj = hit;
            p.ChargeParticles = Scenes.Add<ParticleSystem>(Scenes.Child(p.gameObject, "ChargeParticles"));
        }, melee: false);
        return hit;
    }

    [Fact]
    public void PigWaitsThenChargesThroughThePlayerWithItsDamageOnAndStopsAfterItsDistance()
    {
        GameObject player = StartQuietLevel();
        GameObject hit = Pig(-16, out PigBitchAI pig);

        // At 0.9 s the wait is not over: the pig has not moved, its damage child is off and the
        // player is unhurt.
        Host.Run(0.9f);
        Assert.Equal(-16f, X(pig), 1);
        Assert.False(hit.activeSelf);
        Assert.Equal(10, Hp(player));

        Host.Run(0.2f);
        Assert.True(hit.activeSelf);
        Assert.True(pig.ChargeParticles.isPlaying);
        // Five units at five per second take one second, so 1.5 s later the charge is over: the
        // pig stopped at -16 - 5 = -21, damage and particles off, and the player lost the
        // trigger's 2 health once.
        Host.Run(1.5f);
        Assert.Equal(-21f, X(pig), 0);
        Assert.Equal(0f, pig.GetComponent<Rigidbody2D>().velocity.x);
        Assert.False(hit.activeSelf);
        Assert.False(pig.ChargeParticles.isPlaying);
        Assert.Equal(8, Hp(player));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PigChargeBlockedByAWallEndsEarlyWithItsDamageOff()
    {
        GameObject player = StartQuietLevel();
        // The wall is 1 wide at x -18, so its right face is at -17.5; the pig, half a unit each
        // side of its centre, stops at -17, short of the player.
        Host.Build(() => Scenes.Box("Wall", -18, 2, 1, 4, LayerMask.NameToLayer("Ground")));
        GameObject hit = Pig(-15, out PigBitchAI pig);

        Host.Run(1.6f);
        Assert.Equal(-17f, X(pig), 1);
        Assert.False(hit.activeSelf);
        Assert.Equal(10, Hp(player));
    }

    [Fact]
    public void StoneDemonWakesNearThePlayerAttacksTurnsBackToStoneAndOnceKilledStaysGone()
    {
        GameObject player = StartQuietLevel();
        StoneDemonAI demon = Enemy<StoneDemonAI>(-12, d => { d.MoveSpeed = new Vector2(2, 2); d.AwakeSound = Scenes.Clip("awake"); }, health: 1);
        Health health = demon.GetComponent<Health>();
        Host.Run(1f);
        Assert.True(health.IsInvulnerable);
        Assert.Equal(-12f, X(demon), 2);

        // Four units from the demon is close enough to wake it; from the player's start it stayed
        // stone for the whole second.
        player.transform.position = new Vector3(-16, player.transform.position.y, 0);
        Host.Frame();
        Assert.False(health.IsInvulnerable);
        Assert.Contains(Host.Sounds, s => s.Clip.name == "awake");
        Host.Run(2.5f);
        // Awake, it walks up and attacks from 1 to 1.5 units right of the player.
        Assert.InRange(X(demon) - X(player), 1f, 1.5f);
        Assert.True(Hp(player) < 10);

        player.transform.position = new Vector3(-25, player.transform.position.y, 0);
        Host.Run(1f);
        Assert.True(health.IsInvulnerable);
        Assert.Equal(0f, demon.GetComponent<Rigidbody2D>().velocity.x);

        // 1.3 units left of it is near enough to wake it, and after 0.6 s the player's swing meets
        // a vulnerable demon with one health.
        player.transform.position = new Vector3(X(demon) - 1.3f, player.transform.position.y, 0);
        Host.Run(0.6f);
        Host.Hold("Attack");
        Host.Frames(3);
        Host.Release("Attack");
        Host.Run(0.5f);
        Assert.Equal(0, health.CurrentHealth);
        Assert.Empty(Host.Errors);

        // Rebuilt after a reload, the demon is gone within a frame, so its death outlasts the
        // load; == null holds because Unity treats a destroyed object as equal to null.
        Host.LoadScene("Level1");
        demon = Enemy<StoneDemonAI>(-12, d => { });
        Host.Frame();
        Assert.True(demon == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WalkingPumpkinWalksToThePlayerBlinksAndExplodesHurtingThem()
    {
        GameObject player = StartQuietLevel();
        WalkingPumpkinAI pumpkin = Enemy<WalkingPumpkinAI>(-16, p =>
        {
            p.MoveSpeed = new Vector2(2, 2); p.CountdownSound = Scenes.Clip("countdown"); p.ExplodeParticles = Scenes.Burst("Splat");
        }, melee: false);
        SpriteRenderer sprite = pumpkin.GetComponent<SpriteRenderer>();

        Host.Run(1.5f);
        // From -16 at 2 units per second, the 2.5 units to -18.5 take 1.25 s, so by 1.5 s it
        // stands still.
        Assert.Equal(-18.5f, X(pumpkin), 1);
        Assert.Equal(0f, pumpkin.GetComponent<Rigidbody2D>().velocity.x);
        int reds = 0;
        // Counts red frames for at most a second, stopping once the pumpkin is destroyed; 10 to 40
        // of them means the tint alternates rather than staying red or never showing.
        for (int i = 0; i < 60 && pumpkin != null; i++) { Host.Frame(); if (pumpkin != null && sprite.color == Color.red) reds++; }
        Assert.True(reds > 10 && reds < 40, "blinks " + reds);
        Assert.True(pumpkin == null);
        Assert.Equal(7, Hp(player));
        Assert.NotNull(GameObject.Find("Splat(Clone)"));
        Assert.Empty(Host.Errors);
    }

    private static void Attack()
    {
        Host.Hold("Attack");
        Host.Frames(3);
        Host.Release("Attack");
        Host.Run(0.5f);
    }

    [Fact]
    public void BossOffScreenIsPutBackAtTheLevelCentreAndItsHealthBarShrinksWhenHit()
    {
        StartQuietLevel();
        ParticleSystem teleport = null;
        BossAI boss = Enemy<BossAI>(20, b =>
        {
            var centre = new GameObject("Centre");
            centre.transform.position = new Vector3(-18.8f, 1, 0);
            b.CenterOfLevel = centre.transform;
            b.TeleportParticles = teleport = Scenes.Add<ParticleSystem>(Scenes.Child(b.gameObject, "Teleport"));
            Scenes.Add<BossHealth>(b.gameObject);
        }, health: 4, melee: false);
        // Built at x 20, away from the view, the boss is back at the centre point within two
        // frames.
        Host.Frames(2);
        Assert.Equal(-18.8f, X(boss), 1);
        Assert.Equal(25, teleport.particleCount);
        // bar is the only red DrawTexture call, since Single fails the test on none or several;
        // border is the GUI call drawn right after it.
        Func<GuiCall> bar = () => Host.Gui.Single(c => c.Kind == "DrawTexture" && c.Color == Color.red);
        Func<GuiCall> border = () => Host.Gui[Host.Gui.ToList().IndexOf(bar()) + 1];
        Assert.Equal(border().Rect.width, bar().Rect.width);

        Attack();
        Assert.Equal(3, Hp(boss.gameObject));
        Assert.Equal("Box", border().Kind);
        // Four health less one hit leaves 3, so the bar is 3 / 4 of the border's width and keeps
        // its left x: it shrinks from the right.
        Assert.Equal(border().Rect.width * 0.75f, bar().Rect.width, 2);
        Assert.Equal(border().Rect.x, bar().Rect.x);
        Assert.Equal(-18.8f, X(boss), 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BoogeymanBlindsThePlayerWithAFullScreenFlashThatFades()
    {
        StartQuietLevel();
        BoogeymanAI boogeyman = Enemy<BoogeymanAI>(-16, b =>
        {
            // With a second each of cooldown, full flash and fade, alpha 0.5 at 2.7 s puts the
            // fade between about 2.2 s and 3.2 s, before the last check at 3.3 s.
            b.FlashCooldown = 1; b.FlashDuration = 1; b.FlashDropoff = 1; b.FlashTexture = Scenes.Tex("flash");
            b.GetComponent<CharacterAttackController>().SpecialAttackSound = Scenes.Clip("blind");
        });
        Func<GuiCall> flash = () => Host.Gui.SingleOrDefault(c => c.Texture == boogeyman.FlashTexture);
        Host.Run(1f);
        Assert.Null(flash());

        Host.Run(0.3f);
        Assert.Equal(GUIState.FullScreenRect(), flash().Rect);
        Assert.Equal(Color.white, flash().Color);
        Assert.Contains("blinded!", Texts());
        Host.Run(1.4f);
        Assert.Equal(0.5f, flash().Color.a, 1);
        Host.Run(0.6f);
        Assert.Null(flash());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScarecrowLeapsAwayFromThePlayerAndStrikesWithThePitchfork()
    {
        GameObject player = StartQuietLevel();
        CandycornScarecrowAI crow = Enemy<CandycornScarecrowAI>(-18, c =>
        {
            c.LeapRechargeSeconds = 1; c.SpecialAttackAnimationLength = 1; c.LeapSound = Scenes.Clip("leap");
            c.PitchforkRange = Scenes.Child(c.gameObject, "PitchforkRange", 3, 0).transform;
            // With attack damage 0 the plain melee hurts no one, so the 2 health the player loses
            // come from the pitchfork.
            c.GetComponent<CharacterAttackController>().AttackDamage = 0;
        });
        Host.Run(0.8f);
        Assert.Equal(-18.8f, X(crow), 0);
        Assert.Equal(10, Hp(player));

        Host.Run(1.2f);
        Assert.Equal(X(player) + 2.9f, X(crow), 1);
        Assert.Equal(8, Hp(player));
        Assert.Empty(Host.Errors);
    }

    /// <summary>Jack with his vines prefab: a box on the Enemy layer that the player's melee breaks in one hit.</summary>
    private static HallowedJackAI Jack(float recharge)
    {
        GameObject vines = Host.Prefab(() =>
        {
            GameObject v = Scenes.Box("Vines", 0, 0, 1, 2, LayerMask.NameToLayer("Enemy"));
            Scenes.Add<SpriteRenderer>(v);
            Scenes.Add<Health>(v, h => h.MaxHealth = 1);
            Scenes.Add<Vines>(v, x => x.FlashComponent = Scenes.Add<ColorFlash>(v));
            return v;
        });
        return Enemy<HallowedJackAI>(-16, j => { j.VineObject = vines; j.VineRechargeSeconds = recharge; });
    }

    [Fact]
    public void JackRootsThePlayerInVinesUntilTheyAreBroken()
    {
        GameObject player = StartQuietLevel();
        Jack(2);
        // With a two-second recharge the vines appear by 2.6 s, and holding left for 0.3 s leaves
        // the rooted player exactly at -20.
        Host.Run(2.6f);
        GameObject rooted = GameObject.Find("Vines(Clone)");
        Assert.Equal(X(player), X(rooted));
        Assert.Contains("rooted!", Texts());
        Host.SetAxis("Horizontal", -1);
        Host.Run(0.3f);
        Assert.Equal(-20f, X(player), 2);

        // The vines have one health, so one swing destroys them and the player gets past -21 in
        // the next 0.3 s.
        Attack();
        Assert.True(rooted == null);
        Host.Run(0.3f);
        Assert.True(X(player) < -21);
        Assert.Null(GameObject.Find("Vines(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JackWaitsForAnAirbornePlayerToLandBeforeRooting()
    {
        GameObject player = StartQuietLevel();
        Jack(1);
        // The jump at 0.8 s keeps the player in the air when the one-second recharge ends; the
        // vines come only after landing, by 3.3 s.
        Host.Run(0.8f);
        Host.Press("Jump");
        Host.Run(1.2f);
        Assert.True(player.transform.position.y > 2);
        Assert.Null(GameObject.Find("Vines(Clone)"));
        Host.Run(1.3f);
        Assert.NotNull(GameObject.Find("Vines(Clone)"));
    }

    [Fact]
    public void WalkingPumpkinWaitsForAPlayerHighAboveAndSparesOneWhoLeftItsRadius()
    {
        GameObject player = StartQuietLevel();
        Host.Build(() => Scenes.Box("Ledge", -20, 3.5f, 2, 1, LayerMask.NameToLayer("Ground")));
        player.transform.position = new Vector3(-20, 5, 0);
        WalkingPumpkinAI pumpkin = Enemy<WalkingPumpkinAI>(-16, p => p.MoveSpeed = new Vector2(2, 2), melee: false);
        // The ledge holds the player high above, so the pumpkin walks to -18.5 and waits without
        // attacking.
        Host.Run(2.5f);
        Assert.Equal(-18.5f, X(pumpkin), 1);
        Assert.False(pumpkin.GetComponent<Animator>().GetBool("BasicAttack"));

        // Back at ground level the player sets off the attack within three frames; moved four
        // units away, they are spared: the pumpkin is gone and health stays 10.
        player.transform.position = new Vector3(-20, 1, 0);
        Host.Frames(3);
        Assert.True(pumpkin.GetComponent<Animator>().GetBool("BasicAttack"));
        player.transform.position = new Vector3(-24, 1, 0);
        Host.Run(1.2f);
        Assert.True(pumpkin == null);
        Assert.Equal(10, Hp(player));
        Assert.Empty(Host.Errors);
    }
}
