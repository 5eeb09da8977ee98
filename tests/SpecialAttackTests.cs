/*
 * Checks each example character's special attack. Special fills the power bar, holds the Special
 * button, and confirms that the bar emptied and time dropped to half speed. Each test then runs
 * scaled time and checks the character's effect on enemies placed with Enemy. AssertSpecialOver
 * checks the shared ending: normal time, every CharacterState off, no invulnerability, input back
 * on and no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J13: each example character's special, started by the "Special" button with a full power bar.
public class SpecialAttackTests : GameTest
{
    /// <summary>A melee enemy (3 health) put into the running level.</summary>
    private static Health Enemy(float x, float y = 1)
    {
        // Instantiates the MeleeEnemy prefab at (x, y) in the running level and returns its
        // Health.
        return ((GameObject)Object.Instantiate(Scenes.MeleeEnemy, new Vector3(x, y, 0), Quaternion.identity)).GetComponent<Health>();
    }

    /// <summary>Holds "Special" long enough for a physics step to read it.</summary>
    private static void HoldSpecial()
    {
        Host.Hold("Special");
        Host.Frames(3);
        // The button is released after three frames, so it is read as one press and not held on.
        Host.Release("Special");
    }

    /// <summary>Fills the bar, starts the special and checks it is running: bar empty, time halved.</summary>
    private static void Special(GameObject player)
    {
        player.GetComponent<Power>().FillBar(false);
        HoldSpecial();
        Assert.True(player.GetComponent<Power>().IsEmpty);
        Assert.Equal(0.5f, Time.timeScale);
    }

    private static void AssertSpecialOver(GameObject player)
    {
        Assert.Equal(1f, Time.timeScale);
        Assert.All(player.GetComponents<CharacterState>(), s => Assert.False(s.enabled));
        Assert.False(player.GetComponent<Health>().IsInvulnerable);
        Assert.True(player.GetComponent<CharacterInputController>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpecialDoesNothingUntilThePowerBarIsFull()
    {
        GameObject p = StartLevel(CharacterName.Sam);
        Power power = p.GetComponent<Power>();
        // Nine hits give 0.9 power, one tenth short of full, so each hit adds 0.1.
        for (int i = 0; i < 9; i++) power.SuccessfulHit();

        HoldSpecial();
        Host.Run(0.5f);

        Assert.Equal(0.9f, power.CurrentPower, 3);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(p.GetComponent<ChargeState>().enabled);
        // The player stays at its start x = -20, time is unscaled, and ChargeState stays off.
        Assert.Equal(-20f, p.transform.position.x, 2);

        // The tenth hit fills the bar, and the same press now starts the charge.
        power.SuccessfulHit();
        HoldSpecial();
        Assert.True(power.IsEmpty);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(p.GetComponent<ChargeState>().enabled);
    }

    [Fact]
    public void SamChargesForwardInvulnerableAndBlastsTheEnemyWhereHeStops()
    {
        GameObject p = StartLevel(CharacterName.Sam);
        Health enemy = Enemy(-7);

        Special(p);
        Assert.True(p.GetComponent<Health>().IsInvulnerable);
        Host.Run(2.2f);

        // 1 s of scaled time at twice the max speed of 6.
        Assert.InRange(p.transform.position.x, -8.5f, -7.5f);
        // Twelve units from the start at x = -20 end near -8. He stops dead there, and the blast
        // reaches the enemy at -7.
        Assert.Equal(0f, p.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(enemy.CurrentHealth <= 0);
        AssertSpecialOver(p);
    }

    [Fact]
    public void JoshRapidFiresFiveShotsThatEachHitTheEnemyWithoutAddingPower()
    {
        GameObject p = StartLevel(CharacterName.Josh);
        Health enemy = Enemy(-15);
        // With ten health, five shots of one damage each leave 5. Power stays empty, so the shots
        // do not refill it.
        enemy.SetCurrentHealth(10);

        Special(p);
        Assert.True(p.GetComponent<Health>().IsInvulnerable);
        Assert.False(p.GetComponent<CharacterInputController>().enabled);
        Host.Run(4f);

        Assert.Equal(5, enemy.CurrentHealth);
        Assert.True(p.GetComponent<Power>().IsEmpty);
        AssertSpecialOver(p);
    }

    [Fact]
    public void MichelleJumpsAtAnAngleHoversFallsAndBlastsWhereSheLands()
    {
        GameObject p = StartLevel(CharacterName.Michelle);
        Health enemy = Enemy(-15);

        Special(p);
        // At 0.8 s she is above 3.5 with gravity off while hovering, and the enemy at -15 is still
        // untouched.
        Host.Run(0.8f);
        Assert.True(p.transform.position.y > 3.5f);
        Assert.True(p.GetComponent<Health>().IsInvulnerable);
        Assert.Equal(0f, p.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(enemy.CurrentHealth > 0);

        Host.Run(1.2f);
        // Landed about 4 units along the 45 degree climb, straight below its top.
        Assert.InRange(p.transform.position.x, -17.3f, -16.9f);
        Assert.InRange(p.transform.position.y, 0.9f, 1.1f);
        // 4 × cos 45° ≈ 2.83 from x = -20 gives about -17.17. After landing, gravity, the solid
        // collider and movement are all back.
        Assert.Equal(1f, p.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(p.GetComponent<BoxCollider2D>().isTrigger);
        Assert.True(p.GetComponent<CharacterMovementController>().CanMove);
        Assert.True(enemy.CurrentHealth <= 0);
        AssertSpecialOver(p);
    }

    [Fact]
    public void ChrisSpikesHurtAnEnemyThatWalksIntoThemForTheirDuration()
    {
        GameObject p = StartLevel(CharacterName.Chris);
        // The enemy at -17.5 walks into the spikes: after 3.5 s two hits have taken it from 3 to 1
        // while the spikes are still out, and a second later they are gone.
        Health enemy = Enemy(-17.5f);
        GameObject spikes = p.transform.Find("Spikes").gameObject;
        Assert.False(spikes.activeSelf);

        Special(p);
        Assert.True(spikes.activeSelf);
        Host.Run(3.5f);
        Assert.Equal(1, enemy.CurrentHealth);
        Assert.True(p.GetComponent<DamageOnTouchState>().enabled);

        Host.Run(1f);
        Assert.False(spikes.activeSelf);
        AssertSpecialOver(p);
    }

    [Fact]
    public void NikkiRocketFliesUpAndExplodesHurtingOnlyEnemiesInItsRadiusWhileControlIsOff()
    {
        GameObject p = StartLevel(CharacterName.Nikki);
        // The enemy the level already holds must keep full health, because it lies outside the
        // blast radius.
        Health far = GameObject.FindGameObjectsWithTag("Enemy").Single().GetComponent<Health>();
        // A ledge puts the enemy in reach of the explosion but out of reach of the launch point.
        Host.Build(() => Scenes.Box("Ledge", -16, 2.5f, 4, 1, LayerMask.NameToLayer("Ground"), "Ground"));
        Health enemy = Enemy(-15.5f, 4);

        Special(p);
        // The launch state has already ended; the player sits in NoControlState, invulnerable and
        // without input, until the rocket goes off.
        Assert.False(p.GetComponent<ShootRocketState>().enabled);
        Assert.True(p.GetComponent<NoControlState>().enabled);
        Assert.True(p.GetComponent<Health>().IsInvulnerable);
        Assert.False(p.GetComponent<CharacterInputController>().enabled);
        Host.Run(0.5f);
        // At 0.5 s the rocket has not yet reached the raised enemy.
        Assert.Equal(3, enemy.CurrentHealth);

        Host.Run(1f);
        // The rocket rose 3 units up and right of the launch point and exploded there.
        Assert.True(enemy.CurrentHealth <= 0);
        Assert.Equal(3, far.CurrentHealth);
        // The score ends at 50 after the single kill.
        Assert.Equal(50, GameState.Score);
        AssertSpecialOver(p);
    }

    [Fact]
    public void RussellShakesTheScreenForItsDurationAndThenItSettles()
    {
        GameObject p = StartLevel(CharacterName.Russell);
        Transform cam = Camera.main.transform;
        // The camera rests at y = 4.5. Over 115 frames, more than 80 must be off that height, and
        // 0.4 s later it is back exactly.
        Assert.Equal(4.5f, cam.position.y);

        Special(p);
        int shaken = 0;
        for (int i = 0; i < 115; i++)
        {
            Host.Frame();
            if (cam.position.y != 4.5f) shaken++;
        }
        Assert.True(shaken > 80);
        Assert.True(p.GetComponent<ScreenShakeState>().enabled);

        Host.Run(0.4f);
        Assert.Equal(4.5f, cam.position.y);
        AssertSpecialOver(p);
    }
}
