/*
 * Tests the ordinary enemies and the spawners that place them: a spawn controller with group
 * spawns, the one-shot boss spawner, timed object spawners, a melee enemy's fight and death, a bat
 * dropping an exploding pumpkin, a shooting ghost and enemy shots. The helpers build small prefabs
 * in code with Host.Prefab and clone them with Spawn, and RunUntil waits for an event whose exact
 * frame may vary.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : GameTest
{
    private static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// <summary>Runs frames until done holds, at most the given seconds; tells whether it held.</summary>
    private static bool RunUntil(Func<bool> done, float seconds = 10)
    {
        // At 60 frames per second, seconds 3 allows up to 180 frames; the loop stops early once
        // done holds, and the result is one more check after it.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        return done();
    }

    private static GameObject Spawn(GameObject prefab, float x, float y)
    {
        // This Instantiate overload returns Object, hence the cast; the clone gets no rotation.
        return (GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
    }

    /// <summary>An enemy that stands still: only the AI base with its health.</summary>
    private static GameObject Imp()
    {
        return Host.Prefab(() =>
        {
            GameObject go = Scenes.Box("Imp", 0, 1, 1, 1, Layer("Enemy"), "Enemy");
            // Drop chance 0: its deaths leave no items.
            Scenes.Add<AI>(go, a => a.ChanceToDropItem = 0);
            return go;
        });
    }

    /// <summary>A bat carrying a pumpkin bomb (a kinematic child on the layer that ignores enemies).</summary>
    private static GameObject Bat(float x)
    {
        return Host.Prefab(() =>
        {
            GameObject bat = Scenes.Box("Bat", x, 1, 1, 0.5f, Layer("Enemy"), "Enemy");
            Scenes.Add<SpriteRenderer>(bat);
            GameObject pumpkin = Scenes.Box("Pumpkin", x, 0.5f, 0.5f, 0.5f, Layer("IgnoreEnemy"));
            pumpkin.transform.parent = bat.transform;
            // Kinematic with its Animator off while carried; the bat test reads isKinematic
            // turning false as the drop and the Animator turning on as the blast.
            Scenes.Add<Rigidbody2D>(pumpkin, b => b.isKinematic = true);
            Scenes.Add<Animator>(pumpkin, a => a.enabled = false);
            Scenes.Add<ExplodingPumpkin>(pumpkin, p => p.ExplodeSound = Scenes.Clip("boom"));
            Scenes.Add<BatAI>(bat, b => { b.ObjectBeingCarried = pumpkin; b.FlyHeight = new Vector2(5, 5); b.FlySpeed = new Vector2(4, 4); b.ChanceToDropItem = 0; });
            return bat;
        });
    }

    [Fact]
    public void SpawnerFillsToMaxOffScreenAndAGroupFreesItsSlotOnlyWhenAllItsMembersDie()
    {
        StartLevel();
        // The level's own spawner is switched off, so only the one built here places imps.
        GameObject.Find("EnemySpawnController").SetActive(false);
        GameObject imp = Imp();
        GameObject group = Host.Prefab(() => Scenes.Add<MultipleEnemySpawner>(new GameObject("Group"), g =>
        {
            // Each group spawn places exactly two imps yet counts once toward the cap of 2.
            g.EnemyToSpawn = imp; g.MinToSpawn = g.MaxToSpawn = 2;
        }).gameObject);
        EnemySpawnController spawner = null;
        Host.Build(() => spawner = Scenes.Add<EnemySpawnController>(new GameObject("Spawner"), s =>
        {
            // One point in view at -16, one off screen at 10; the assertions expect spawns at the
            // off-screen one.
            s.SpawnPoints = new[] { Scenes.Child(s.gameObject, "InView", -16, 1).transform, Scenes.Child(s.gameObject, "OffScreen", 10, 1).transform };
            s.EnemiesToSpawn = new[] { group }; s.MaxEnemiesAtOnce = 2; s.TimeBetweenSpawns = new Vector2(1, 1);
        }));
        Func<GameObject[]> imps = () => GameObject.FindGameObjectsWithTag("Enemy").Where(e => e.name.StartsWith("Imp")).ToArray();

        Host.Frames(2);
        Assert.Equal(1, spawner.CurrentEnemyCount);
        Assert.Equal(2, imps().Length);
        Host.Run(3);
        Assert.Equal(2, spawner.CurrentEnemyCount);
        Assert.Equal(4, imps().Length);
        Assert.All(imps(), e => Assert.InRange(e.transform.position.x, 9f, 11f));

        GameObject[] first = imps();
        // Killing one imp of a group keeps its slot taken, even 1.5 s on; the second death frees
        // it at once, and a new group fills it one 1 s gap later.
        first[0].GetComponent<Health>().TakeDamage(10);
        Host.Run(1.5f);
        Assert.Equal(2, spawner.CurrentEnemyCount);
        first[1].GetComponent<Health>().TakeDamage(10);
        Assert.Equal(1, spawner.CurrentEnemyCount);
        Host.Run(1.1f);
        Assert.Equal(2, spawner.CurrentEnemyCount);
        Assert.Equal(4, imps().Length);

        // With every point in view, the next spawn still comes, at one of them.
        spawner.SpawnPoints[1].position = new Vector3(-14, 1, 0);
        // Killing all four frees both slots; 1.1 s later one group has come, near -16 or -14, both
        // now in view.
        foreach (GameObject e in imps()) e.GetComponent<Health>().TakeDamage(10);
        Host.Run(1.1f);
        Assert.Equal(1, spawner.CurrentEnemyCount);
        Assert.All(imps(), e => Assert.InRange(e.transform.position.x, -17f, -13f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossSpawnerSpawnsOnceAndTimedSpawnerOnlyReplacesDestroyedObjectsUpToItsCapUnlessItHasNone()
    {
        StartLevel();
        GameObject imp = Imp();
        GameObject crate = Host.Prefab(() => Scenes.Box("Crate", 0, 0, 1, 1, 0, "Respawn"));
        GameObject rock = Host.Prefab(() => Scenes.Box("Rock", 0, 0, 1, 1, 0, "Finish"));
        Host.Build(() =>
        {
            Scenes.Add<BossSpawnController>(new GameObject("BossSpawner"), s =>
            {
                s.SpawnPoints = new[] { Scenes.Child(s.gameObject, "BossPoint", -18, 1).transform };
                s.EnemiesToSpawn = new[] { imp }; s.MaxEnemiesAtOnce = 3; s.TimeBetweenSpawns = new Vector2(0.5f, 0.5f);
            });
            Scenes.Add<TimedObjectSpawner>(new GameObject("CrateSpawner"), s =>
            {
                s.SpawnPoints = new[] { Scenes.Child(s.gameObject, "CratePoint", -15, 3).transform };
                s.ObjectsToSpawn = new[] { crate }; s.MaxObjectsAtOnce = 2; s.TimeBetweenSpawns = new Vector2(0.5f, 0.5f);
            });
            Scenes.Add<TimedObjectSpawner>(new GameObject("RockSpawner"), s =>
            {
                s.SpawnPoints = new[] { Scenes.Child(s.gameObject, "RockPoint", -12, 3).transform };
                // A cap of 0 means no cap: in 2 s at one spawn per 0.5 s this spawner places 4 or
                // 5 rocks, while crates stop at 2.
                s.ObjectsToSpawn = new[] { rock }; s.MaxObjectsAtOnce = 0; s.TimeBetweenSpawns = new Vector2(0.5f, 0.5f);
            });
        });

        // The boss spawner places its one imp exactly at its point, and then its own object is
        // gone.
        Host.Run(2);
        Assert.Null(GameObject.Find("BossSpawner"));
        GameObject boss = GameObject.Find("Imp(Clone)");
        Assert.Equal(new Vector3(-18, 1, 0), boss.transform.position);
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"), e => e.name == "Imp(Clone)");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Respawn").Length);
        Assert.InRange(GameObject.FindGameObjectsWithTag("Finish").Length, 4, 5);

        // Destroying a crate frees a place: one is left after a frame, and two again within 2 s.
        Object.Destroy(GameObject.FindGameObjectsWithTag("Respawn")[0]);
        Host.Frame();
        Assert.Single(GameObject.FindGameObjectsWithTag("Respawn"));
        Host.Run(2);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Respawn").Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MeleeEnemyWalksUpAndHitsIsInterruptedByAHitAndOnDeathScoresDropsAndIsRemoved()
    {
        GameObject player = StartQuietLevel();
        GameObject enemy = Spawn(Scenes.MeleeEnemy, -17.5f, 1);
        enemy.GetComponent<AI>().ChanceToDropItem = 1;
        Health playerHealth = player.GetComponent<Health>(), health = enemy.GetComponent<Health>();
        CharacterAttackController attack = enemy.GetComponent<CharacterAttackController>();

        // left is the player's expected health after exactly one enemy hit.
        int left = 10 - attack.AttackDamage;
        Assert.True(RunUntil(() => playerHealth.CurrentHealth < 10));
        Assert.Equal(left, playerHealth.CurrentHealth);
        Assert.InRange(enemy.transform.position.x - player.transform.position.x, 1f, 1.2f);

        // The enemy's next swing has begun; the player's lands first and cancels it.
        Host.Run(0.55f);
        Tap("Attack", 40);
        Assert.Equal(2, health.CurrentHealth);
        Assert.Equal(left, playerHealth.CurrentHealth);
        for (int i = 0; i < 2; i++)
        {
            // Held for a physics step: a one-frame press can fall between two steps.
            Host.Hold("Attack");
            Host.Frames(3);
            Host.Release("Attack");
            // The second press starts 40 frames after the first, and the death checks run 20
            // frames after the killing press.
            Host.Frames(i == 0 ? 37 : 17);
        }

        // The kill scores 50 and shows +50, moves the body to DeadEnemy and untags it so tag
        // searches for Enemy skip it, and drops a heart at chance 1.
        Assert.Equal(50, GameState.Score);
        Assert.Contains("+50", Texts());
        Assert.Equal(Layer("DeadEnemy"), enemy.layer);
        Assert.Equal("Untagged", enemy.tag);
        GameObject drop = GameObject.Find("HeartDrop(Clone)");
        Assert.NotNull(drop);
        // The body stays at least 1.8 s after death and is gone by 2.1 s.
        Host.Run(1.8f);
        Assert.True(enemy != null);
        // The drop hopped and landed on the ground near where the enemy died.
        Assert.Equal(0.25f, drop.transform.position.y, 2);
        Assert.InRange(Math.Abs(drop.transform.position.x - enemy.transform.position.x), 0f, 3f);
        Host.Run(0.3f);
        Assert.True(enemy == null);

        // With nothing to drop, a passed roll still leaves the rest of the death in full.
        GameObject bare = Spawn(Scenes.MeleeEnemy, -10, 1);
        bare.GetComponent<AI>().ItemsToDrop = new GameObject[0];
        bare.GetComponent<AI>().ChanceToDropItem = 1;
        // Damage 10 kills within TakeDamage itself, so score and layer are already updated on the
        // next line; the score goes from 50 to 100.
        bare.GetComponent<Health>().TakeDamage(10);
        Assert.Equal(100, GameState.Score);
        Assert.Equal(Layer("DeadEnemy"), bare.layer);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BatFliesHighDropsItsPumpkinNearThePlayerAndLeavesAndThePumpkinBlastHurtsThePlayer()
    {
        GameObject player = StartLevel();
        EnemySpawnController spawner = GameObject.Find("EnemySpawnController").GetComponent<EnemySpawnController>();
        int before = spawner.CurrentEnemyCount;
        // SpawnEnemy counts the bat as one more enemy; the count drops back as soon as the pumpkin
        // is let go.
        spawner.SpawnEnemy(Bat(-10));
        GameObject bat = GameObject.Find("Bat(Clone)"), pumpkin = bat.transform.Find("Pumpkin").gameObject;

        Host.Frames(2);
        Assert.Equal(before + 1, spawner.CurrentEnemyCount);
        Assert.Equal(6f, bat.transform.position.y, 2);
        // With 3 s, RunUntil gives up after 180 frames; the drop comes while the bat is 3 to 5
        // units right of the player.
        Assert.True(RunUntil(() => !pumpkin.GetComponent<Rigidbody2D>().isKinematic, 3));
        Assert.Equal(before, spawner.CurrentEnemyCount);
        Assert.InRange(bat.transform.position.x - player.transform.position.x, 3f, 5f);

        // The pumpkin's Animator turning on marks its blast within 1 unit of the player, costing 2
        // health; 0.3 s later the pumpkin is gone and the bat climbs away to the left, removed
        // within 4 s.
        Assert.True(RunUntil(() => pumpkin.GetComponent<Animator>().enabled, 2));
        Assert.InRange(pumpkin.transform.position.x - player.transform.position.x, -1f, 1f);
        Assert.Equal(8, player.GetComponent<Health>().CurrentHealth);
        Host.Run(0.3f);
        Assert.Null(GameObject.Find("Pumpkin"));
        Assert.True(bat.transform.position.y > 6.5f && bat.transform.position.x < -20);
        Host.Run(4);
        Assert.Null(GameObject.Find("Bat(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GhostDriftsToAPointInViewShootsThePlayerWaitsAndDriftsAgain()
    {
        GameObject player = StartQuietLevel();
        GameObject ghost = Spawn(Host.Prefab(() =>
        {
            GameObject go = Scenes.Box("Ghost", 0, 0, 1, 1, Layer("Enemy"), "Enemy");
            Scenes.Add<SpriteRenderer>(go);
            // Gravity 0 lets it hover where its drift stops.
            Scenes.Add<Rigidbody2D>(go, b => b.gravityScale = 0);
            GameObject muzzle = Scenes.Child(go, "ProjectileSpawnPoint", 0.5f, 0);
            Scenes.Add<GhostAI>(go, g =>
            {
                g.MoveSpeed = new Vector2(4, 4); g.AttackDelay = g.PostAttackDelay = new Vector2(1, 1); g.ProjectileTravelSpeed = 8;
                g.Projectile = Scenes.Projectile("Ectoplasm", Layer("IgnoreEnemy")); g.ProjectileSpawnPoint = muzzle.transform;
            });
            return go;
        }), -14, 8);
        Rigidbody2D body = ghost.GetComponent<Rigidbody2D>();

        Host.Frames(2);
        Assert.NotEqual(Vector2.zero, body.velocity);
        // Stopping marks arrival; the viewport ranges then check the point it chose lies inside
        // the middle of the camera's view.
        Assert.True(RunUntil(() => body.velocity == Vector2.zero, 4));
        Vector3 view = Camera.main.WorldToViewportPoint(ghost.transform.position);
        Assert.InRange(view.x, 0.19f, 0.81f);
        Assert.InRange(view.y, 0.39f, 0.91f);

        // AttackDelay 1 s: the shot appears within 1.1 s of stopping; PostAttackDelay 1 s keeps
        // the ghost still 0.5 s on and moving again by 1.1 s.
        Assert.True(RunUntil(() => GameObject.Find("Ectoplasm(Clone)") != null, 1.1f));
        Host.Run(0.5f);
        Assert.Equal(Vector2.zero, body.velocity);
        Host.Run(0.6f);
        Assert.NotEqual(Vector2.zero, body.velocity);
        Assert.Null(GameObject.Find("Ectoplasm(Clone)"));
        Assert.Equal(8, player.GetComponent<Health>().CurrentHealth);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyShotPassesThroughEnemiesAndIsRemovedByTheGroundOrWhenItsTimeRunsOut()
    {
        StartLevel();
        GameObject shot = Scenes.Projectile("Shot", Layer("IgnoreEnemy"));
        Health enemy = Spawn(Scenes.MeleeEnemy, -10, 1).GetComponent<Health>();
        // The down shot starts 3 units above the enemy at x -10; the up shot at -5 meets nothing.
        GameObject down = Spawn(shot, -10, 4), up = Spawn(shot, -5, 4);
        down.GetComponent<Rigidbody2D>().velocity = Vector2.down * 4;
        up.GetComponent<Rigidbody2D>().velocity = Vector2.up * 4;
        down.GetComponent<Projectile>().Damage = up.GetComponent<Projectile>().Damage = 2;

        // Falling from y 4 at 4 units per second, the down shot passes the enemy's height within
        // 0.6 s without hurting it, and is gone by 1.1 s after reaching the ground; only the time
        // limit removes the up shot, between 1.1 and 2.1 s.
        Host.Run(0.6f);
        Assert.True(down != null);
        Host.Run(0.5f);
        Assert.True(down == null);
        Assert.Equal(3, enemy.CurrentHealth);
        Assert.True(up != null);
        Host.Run(1);
        Assert.True(up == null);
        Assert.Empty(Host.Errors);
    }
}
