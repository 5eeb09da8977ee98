// The scenes and prefabs that the Unity editor would hold, built in code from the game's own
// components: what the Unity player loads. Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Register has to run before any scene is built. It fills the three static fields, which the
/// builders read: BuildMainMenu passes Characters on, and BuildMeleeEnemy puts HeartDrop among the
/// enemy's drops.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One prefab per CharacterName value, in the order Enum.GetValues returns them, which is
    /// ascending numeric value.
    /// </summary>
    public static GameObject[] Characters;
    public static GameObject MeleeEnemy;
    public static GameObject HeartDrop;

    /// <summary>Project settings, prefabs and every scene the game loads; MainMenu comes first.</summary>
    public static void Register()
    {
        // Layers are looked up by name, so every mask and pair below follows whatever numbers
        // those names map to.
        int platform = LayerMask.NameToLayer("Platform");
        int enemy = LayerMask.NameToLayer("Enemy"), player = LayerMask.NameToLayer("Player");
        int deadEnemy = LayerMask.NameToLayer("DeadEnemy"), ignoreEnemy = LayerMask.NameToLayer("IgnoreEnemy");
        // A player drops through platforms and walks through enemies; a body meets only ground, platforms and bodies.
        Physics2D.IgnoreLayerCollision(player, platform);
        Physics2D.IgnoreLayerCollision(player, enemy);
        Physics2D.IgnoreLayerCollision(player, deadEnemy);
        // Dead enemies pass through default-layer objects, live enemies and players alike. After
        // death they meet only ground, platforms and other bodies on those layers.
        Physics2D.IgnoreLayerCollision(0, deadEnemy);
        Physics2D.IgnoreLayerCollision(enemy, deadEnemy);
        // Objects on IgnoreEnemy pass through enemies both alive and dead.
        Physics2D.IgnoreLayerCollision(ignoreEnemy, enemy);
        Physics2D.IgnoreLayerCollision(ignoreEnemy, deadEnemy);

        // The dropped heart heals 2, gives no power and has a body so it falls. It is assigned
        // before MeleeEnemy because BuildMeleeEnemy reads this field into the drop list.
        HeartDrop = Host.Prefab(() => Pickup("HeartDrop", new Vector3(0, 0, 0), 2, false, true));
        MeleeEnemy = Host.Prefab(BuildMeleeEnemy);
        // Each character gets its own builder closure, so every prefab is built from its own name.
        Characters = Enum.GetValues(typeof(CharacterName)).Cast<CharacterName>()
            .Select(name => Host.Prefab(() => BuildCharacter(name))).ToArray();

        Host.RegisterScene("MainMenu", BuildMainMenu);
        Host.RegisterScene("Intro", BuildIntro);
        Host.RegisterScene("CharacterSelectMenu", BuildCharacterSelect);
        foreach (MajorLevel level in Enum.GetValues(typeof(MajorLevel)))
        {
            MajorLevel here = level;
            // Each scene is registered under the enum name, so Host.LoadScene of that name, or
            // Program's MajorLevel parse, finds it.
            Host.RegisterScene(level.ToString(), () => BuildLevel(here));
        }
    }

    // ---- placeholders and small parts ----

    public static Texture2D Tex(string name, int width = 64, int height = 64)
    {
        // The texture name is what Program.Show prints for a picture, which is why every
        // placeholder gets a readable name.
        return new Texture2D(width, height) { name = name };
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        // Mono audio at 44100 samples a second, so the sample count is seconds × 44100: 1 s gives
        // 44100 samples and 0.5 s gives 22050.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // The parent is set first, so x and y are offsets from the parent, not world positions.
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // The optional setter runs right after AddComponent, so each field is set before the
        // component is handed back to the caller.
        set?.Invoke(c);
        return c;
    }

    public static GameObject Box(string name, float x, float y, float width, float height, int layer = 0, string tag = "Untagged", bool trigger = false)
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        // Box places the object in world coordinates and centres its collider on that point.
        go.transform.position = new Vector3(x, y, 0);
        Add<BoxCollider2D>(go, c => { c.size = new Vector2(width, height); c.isTrigger = trigger; });
        return go;
    }

    /// <summary>
    /// A 160×320 placeholder sprite with its pivot in the middle.
    /// </summary>
    private static Sprite SpriteOf(string name) { return Sprite.Create(Tex(name, 160, 320), new Rect(0, 0, 160, 320), new Vector2(0.5f, 0.5f)); }

    private static ParticleSystem Particles(GameObject parent, string name)
    {
        return Add<ParticleSystem>(Child(parent, name), p => p.duration = 1f);
    }

    /// <summary>A particle burst that removes itself, as the game's pickups and hits spawn.</summary>
    public static GameObject Burst(string name)
    {
        // Each call makes a separate prefab, so every pickup and every melee fighter gets its own
        // burst.
        return Host.Prefab(() => { var go = new GameObject(name); Add<OneShotParticles>(go); return go; });
    }

    /// <summary>An explosion object that hurts enemies once each time it is turned on.</summary>
    public static GameObject Blast(GameObject parent, string name, float radius)
    {
        GameObject go = Child(parent, name);
        // The mask has only the Enemy layer's bit set: for a layer n, that is 1 << n.
        Add<RadialDamage>(go, r => { r.EnemyMask = 1 << LayerMask.NameToLayer("Enemy"); r.Radius = radius; r.SoundClip = Clip("explosion"); });
        // The blast starts inactive, so it does nothing until it is turned on.
        go.SetActive(false);
        return go;
    }

    /// <summary>A pickup under a holder; the holder of a dropped one has a body, so it lands. Its
    /// mass makes AI.Hook_Die's push a hop that lands within about two units of the enemy.</summary>
    public static GameObject Pickup(string name, Vector3 at, int heal, bool power, bool withBody)
    {
        // The holder is a 0.5-unit square on the default layer. Without a body its collider is
        // turned off, so placed pickups such as the level's Heart and PowerUp stay where they are
        // put.
        GameObject holder = Box(name, at.x, at.y, 0.5f, 0.5f);
        if (withBody) Add<Rigidbody2D>(holder, b => b.mass = 20);
        else holder.GetComponent<BoxCollider2D>().enabled = false;
        GameObject item = Child(holder, "Item");
        // Only the Item child is a trigger and carries the Collectible, so the holder's own box is
        // used just for landing.
        Add<BoxCollider2D>(item, c => c.isTrigger = true);
        Add<Collectible>(item, c => { c.HealAmount = heal; c.RefillPower = power; c.PickupParticles = Burst("PickupParticles"); });
        return holder;
    }

    /// <summary>A shot; light, so a player's shot (force ProjectileTravelSpeed x 10) flies at 10 units/s.</summary>
    public static GameObject Projectile(string name, int layer)
    {
        return Host.Prefab(() =>
        {
            var go = new GameObject(name) { layer = layer };
            Add<SpriteRenderer>(go);
            Add<Rigidbody2D>(go, b => { b.gravityScale = 0; b.mass = 0.2f; });
            Add<BoxCollider2D>(go, c => { c.size = new Vector2(0.3f, 0.3f); c.isTrigger = true; });
            // A shot lasts 2 s at most, which is about 20 units at the 10 units/s noted above.
            Add<Projectile>(go, p => p.Duration = 2f);
            return go;
        });
    }

    // ---- characters and enemies ----

    /// <summary>What a player character and a walking enemy share: body, feet, health, movement, attack.</summary>
    private static GameObject Fighter(string name, string tag, int layer, int health, float speed, float jump, int damage, float attackSpeed, bool player)
    {
        // Tag and layer decide what the fighter is: "Player" or "Enemy", with the collision rules
        // set in Register.
        var go = new GameObject(name) { tag = tag, layer = layer };
        Add<SpriteRenderer>(go, r => r.sprite = SpriteOf(name));
        Add<Rigidbody2D>(go);
        Add<BoxCollider2D>(go, c => c.size = new Vector2(1, 2));
        // GroundCheck sits one unit below the centre, which is the bottom edge of the 1×2
        // collider.
        Child(go, "GroundCheck", 0, -1);
        Add<Health>(go, h => h.MaxHealth = health);
        Add<CharacterMovementController>(go, m =>
        {
            // These fields are set by name through Host.SetField. Ground detection uses the Ground
            // and Platform layers together.
            Host.SetField(m, "m_WhatIsGround", (LayerMask)((1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Platform"))));
            // Enemies get an empty enemy mask; only players look for enemies here.
            Host.SetField(m, "_whatIsEnemy", (LayerMask)(player ? 1 << LayerMask.NameToLayer("Enemy") : 0));
            Host.SetField(m, "m_MaxSpeed", speed);
            Host.SetField(m, "m_JumpForce", jump);
            m.JumpSound = Clip("jump");
            m.SelectionSound = Clip(name + " selected", 0.5f);
        });
        Add<CharacterAttackController>(go, a =>
        {
            a.IsPlayer = player; a.AttackDamage = damage; a.AttackSpeed = attackSpeed; a.DealDamageFrame = 2;
            a.BasicAttackSound = Clip("swing");
        });
        return go;
    }

    private static MeleeAttackLogic Melee(GameObject go, bool player)
    {
        GameObject range = Child(go, "AttackRange", 1.2f, 0);
        return Add<MeleeAttackLogic>(go, l => { l.IsPlayer = player; l.AttackRange = range.transform; l.HitParticles = Burst("HitParticles"); });
    }

    public static GameObject BuildCharacter(CharacterName name)
    {
        int index = (int)name;
        // Stats come from the enum index i: health 10 + 2(i % 3), speed 6 + i % 3, jump 450 + 25i,
        // damage 1 + i % 2, attack speed 2 + i % 2. For i = 4 that is health 12, speed 7, jump
        // 550, damage 1, attack speed 2.
        GameObject go = Fighter("P_" + name, "Player", LayerMask.NameToLayer("Player"), 10 + 2 * (index % 3), 6f + index % 3, 450f + 25 * index, 1 + index % 2, 2f + index % 2, true);
        // One ColorFlash is shared by CharacterHealth and Power, so a hit and a full power bar
        // flash the same component.
        ColorFlash flash = Add<ColorFlash>(go);
        Add<CharacterHealth>(go, h =>
        {
            h.BloodParticles = Particles(go, "Blood"); h.FlashComponent = flash;
            h.TakeDamageSound = Clip("hurt"); h.DeathSound = Clip("death");
        });
        Add<Power>(go, p => { p.Particles = Particles(go, "PowerParticles"); p.FlashComponent = flash; p.FullSound = Clip("power full"); });
        CharacterAttackController attack = go.GetComponent<CharacterAttackController>();
        attack.SpecialAttackSound = Clip("special");
        attack.SpecialAttackParticles = Particles(go, "SpecialParticles");
        attack.PostSpecialEmission = 20;
        // Josh and Nikki shoot Bullets from a point ahead and above. Every other character gets a
        // melee range 1.2 units ahead.
        if (name == CharacterName.Josh || name == CharacterName.Nikki)
        {
            GameObject spawn = Child(go, "ProjectileSpawnPoint", 1f, 0.5f);
            attack.AttackLogicHandler = Add<RangedAttackLogic>(go, r => { r.Projectile = Projectile("Bullet", 0); r.ProjectileSpawnPoint = spawn.transform; });
        }
        else attack.AttackLogicHandler = Melee(go, true);

        CharacterState special;
        // Any name not listed falls to the default case and gets Earthquake.
        switch (name)
        {
            case CharacterName.Sam:
                attack.SpecialAttackName = "Charge";
                special = Add<ChargeState>(go, s => { s.ChargeSpeed = 2f; s.Duration = 1f; s.PostChargeSound = Clip("charge end"); s.PostChargeObject = Blast(go, "ChargeBlast", 2f); });
                break;
            case CharacterName.Josh:
                attack.SpecialAttackName = "Rapid Fire";
                // Josh's rapid fire reuses the ProjectileSpawnPoint child made above, which exists
                // only for Josh and Nikki.
                special = Add<RapidFireState>(go, s => { s.Projectile = Projectile("RapidBullet", 0); s.ProjectileSpawnPoint = go.transform.Find("ProjectileSpawnPoint"); s.NumberOfShots = 5; s.TimeBetweenShots = 0.2f; s.Damage = 1; });
                break;
            case CharacterName.Michelle:
                attack.SpecialAttackName = "Angled Jump";
                special = Add<AngledJumpState>(go, s => { s.JumpSpeed = 8f; s.JumpDistance = 4f; s.TransitionTime = 0.3f; s.FallSpeed = 20f; s.FinishedObject = Blast(go, "LandingBlast", 3f); s.FinishedParticles = Particles(go, "LandingParticles"); });
                break;
            case CharacterName.Chris:
                attack.SpecialAttackName = "Spikes";
                GameObject spikes = Child(go, "Spikes");
                Add<BoxCollider2D>(spikes, c => { c.size = new Vector2(3, 2); c.isTrigger = true; });
                Add<DamageOnEnter>(spikes, d => d.IsPlayer = true);
                special = Add<DamageOnTouchState>(go, s => { s.DamageOnEnterObject = spikes; s.Damage = 2; s.Duration = 2f; });
                break;
            case CharacterName.Nikki:
                attack.SpecialAttackName = "Rocket";
                GameObject launch = Child(go, "RocketLaunch", 0.5f, 1f);
                GameObject rocket = Host.Prefab(() =>
                {
                    var r = new GameObject("Rocket");
                    Add<SpriteRenderer>(r);
                    Add<ParticleSystem>(r, p => p.duration = 0.5f);
                    // The rocket carries its own inactive Explosion blast, radius 4.
                    Add<Rocket>(r, k => { k.FlyTime = 0.5f; k.FlyDistance = 3f; k.RadialDamage = Blast(r, "Explosion", 4f); });
                    return r;
                });
                special = Add<ShootRocketState>(go, s => { s.Rocket = rocket; s.InstantiatePosition = launch.transform; });
                // Hands control back and ends the special once the rocket is away.
                Add<NoControlState>(go, s => { s.Duration = 0.5f; s.enabled = false; });
                break;
            default:
                attack.SpecialAttackName = "Earthquake";
                special = Add<ScreenShakeState>(go, s => { s.TimeBetweenShakes = 0.1f; s.Duration = 1f; });
                break;
        }
        // Every branch assigns special, and each special state is added turned off.
        special.enabled = false;
        Add<CharacterInputController>(go);
        return go;
    }

    public static GameObject BuildMeleeEnemy()
    {
        // A skeleton has health 3, speed 2, jump 400, damage 2 and attack speed 1. As a non-player
        // its movement controller gets an empty enemy mask.
        GameObject go = Fighter("Skeleton", "Enemy", LayerMask.NameToLayer("Enemy"), 3, 2f, 400f, 2, 1f, false);
        go.GetComponent<CharacterAttackController>().AttackLogicHandler = Melee(go, false);
        Add<BasicMeleeAI>(go, ai =>
        {
            // Each skeleton is worth 50 score and has a 0.5 chance to drop a HeartDrop.
            ai.MoveSpeed = new Vector2(2, 3); ai.ScoreWorth = 50; ai.ItemsToDrop = new[] { HeartDrop }; ai.ChanceToDropItem = 0.5f;
            ai.TakeDamageSound = Clip("enemy hurt"); ai.DeathSound = Clip("enemy death");
        });
        return go;
    }

    // ---- scenes ----

    private static GameObject Singletons()
    {
        // Both singletons are tagged "Singleton". Only the AudioHandler object is returned, and no
        // caller uses that value.
        var audio = new GameObject("AudioHandler") { tag = "Singleton" };
        Add<AudioHandler>(audio, a => { a.MenuMove = Clip("menu move"); a.MenuSelect = Clip("menu select"); a.MenuExit = Clip("menu exit"); });
        var mobile = new GameObject("MobileInput") { tag = "Singleton" };
        Add<MobileInput>(mobile, m =>
        {
            m.DPad = Tex("touch pad"); m.BtnAttack = Tex("touch attack"); m.BtnSpecial = Tex("touch special"); m.BtnJump = Tex("touch jump");
            m.BtnEscape = Tex("touch escape"); m.Background = Tex("touch bars");
        });
        return audio;
    }

    private static GameObject MainCamera(float x = 0)
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera sits at height 4.5 and 10 units behind the scene plane.
        cam.transform.position = new Vector3(x, 4.5f, -10);
        Add<Camera>(cam);
        Add<RenderImage>(cam, r => r.curShader = Shader.Find("Brightness"));
        return cam;
    }

    /// <summary>
    /// Menu gives any GameScreen a background texture named after the screen, and sets the active
    /// state only after the component is set up.
    /// </summary>
    private static T Menu<T>(string name, bool active) where T : Component
    {
        var go = new GameObject(name);
        T screen = Add<T>(go);
        if (screen is GameScreen g) g.Background = Tex(name + " background");
        go.SetActive(active);
        return screen;
    }

    public static void BuildMainMenu()
    {
        GameInitializer init = Add<GameInitializer>(new GameObject("GameInitializer"));
        MainCamera();
        Singletons();
        Dialogue dialogue = Add<Dialogue>(new GameObject("Dialogue"), d => { d.TextColor = Color.white; d.Backdrop = Tex("backdrop"); });
        init.GuiSkin = new GUISkin();
        init.Characters = Characters;
        init.DialogueController = dialogue;
        init.WhiteSquare = Tex("white", 1, 1);

        // The menu before its confirm box, as the scene stores them: the press that closes the box
        // reaches the menu first, while it is still off.
        MainMenuScreen menu = Host.AddStored<MainMenuScreen>(new GameObject("MainMenu"));
        Add<ConfirmScreen>(menu.gameObject, c => { c.enabled = false; c.Background = Tex("confirm background"); });
        // The main menu object starts off; the SplashScreen below is handed it as MainMenu.
        menu.gameObject.SetActive(false);
        menu.SplashBackground = Tex("title", 800, 400);
        menu.MainBackground = Tex("menu background", 800, 400);
        menu.MainMenuSong = Clip("main menu song", 60);
        OptionsScreen options = Menu<OptionsScreen>("Options", false);
        options.PreviousScreen = menu.gameObject;
        CreditsScreen credits = Menu<CreditsScreen>("Credits", false);
        credits.Background = Tex("credits background");
        credits.TheBarnUI = Tex("studio logo", 400, 200);
        credits.FinishedObject = menu.gameObject;
        credits.BGMusic = Clip("credits song", 60);
        // The credits scroll speed is set to 20; Program.Show drops credit lines that have
        // scrolled off screen.
        credits.ScrollSpeed = 20;
        menu.Options = options.gameObject;
        menu.Credits = credits.gameObject;

        Add<SplashScreen>(new GameObject("SplashScreen"), s =>
        {
            s.BlackScreen = Tex("black"); s.Screens = new[] { Tex("studio logo", 400, 200), Tex("engine logo", 300, 300) };
            s.FadeTime = 1f; s.MainMenu = menu.gameObject;
        });
    }

    public static void BuildIntro()
    {
        MainCamera();
        Singletons();
        IntroScreen intro = Add<IntroScreen>(new GameObject("IntroScreen"), i => { i.BGMusic = Clip("intro song", 60); i.LoopMusic = true; i.PostTutBackground = Tex("loading"); });
        // Two intro pages, named Page1 and Page2, are built from the line arrays in order. Each
        // starts inactive and fades in and out over 1 s.
        intro.Scenes = new[]
        {
            new[] { "it was a dark and stormy night.", "the farm had gone quiet." },
            new[] { "something was moving in the shed." },
        }.Select((lines, i) =>
        {
            IntroScene page = Menu<IntroScene>("Page" + (i + 1), false);
            page.Dialogues = lines;
            page.FadeInTime = page.FadeOutTime = 1f;
            page.FadeOutSound = Clip("page turn");
            return page;
        }).ToArray();
    }

    public static void BuildCharacterSelect()
    {
        MainCamera();
        Singletons();
        var preview = new GameObject("Preview");
        preview.transform.position = new Vector3(0, 2, 0);
        Add<CharacterSelectScreen>(new GameObject("CharacterSelect"), s =>
        {
            s.SelectedCharacter = preview; s.Selector = Tex("selector"); s.StatBar = Tex("stat bar");
            // Stat-bar maxima. With BuildCharacter's formulas, health runs 10 to 14 against 20,
            // damage 1 to 2 against 3, and attack speed 2 to 3 against 3.
            s.MaxHealth = 20; s.MaxDamage = 3; s.MaxJump = 600; s.MaxAttackSpeed = 3; s.MaxRunSpeed = 10;
        });
    }

    /// <summary>The level's camera: following the player, with the HUD and the ten heart slots.</summary>
    public static GameObject LevelCamera(float x)
    {
        GameObject cam = MainCamera(x);
        Add<CameraFollow>(cam);
        Add<InGameHUD>(cam, h => h.GuiTexture = Tex("bar"));
        GameObject hearts = Child(cam, "HealthUI");
        // Ten slots, each with Animator children named Health_Full, Health_Half and Health_Empty.
        // HealthUI is added only after all of them exist.
        for (int i = 1; i <= 10; i++)
        {
            GameObject slot = Child(hearts, "HealthSlot" + i);
            foreach (string state in new[] { "Health_Full", "Health_Half", "Health_Empty" }) Add<Animator>(Child(slot, state));
        }
        Add<HealthUI>(hearts);
        return cam;
    }

    /// <summary>Ground from x -30 to 30, its top at y 0, between the level's two edges.</summary>
    public static void LevelGround()
    {
        // A 1-unit-tall box centred at -0.5, so its top is at 0 and it spans x -30 to 30. The two
        // LevelEnd walls stand at each end, from y -5 to 15.
        Box("Ground", 0, -0.5f, 60, 1, LayerMask.NameToLayer("Ground"), "Ground");
        Box("Left", -30, 5, 1, 20, 0, "LevelEnd");
        Box("Right", 30, 5, 1, 20, 0, "LevelEnd");
    }

    public static void BuildLevel(MajorLevel name)
    {
        Singletons();
        var levelObject = new GameObject("Level");
        Level level = Add<Level>(levelObject, l =>
        {
            l.IsMajorLevel = true; l.MajorLevelName = name; l.BGMusic = Clip(name + " song", 120); l.IntroSound = Clip(name + " intro");
            l.FadeDuration = 1f; l.FadeTexture = Tex("fade");
            // The player spawns at x -20, which is where LevelCamera(-20) below starts the camera.
            l.PlayerSpawnpoint = Child(levelObject, "SpawnPoint", -20, 1).transform;
        });
        level.DeathScreen = Menu<DeathScreen>("DeathScreen", false).gameObject;
        level.DeathScreen.GetComponent<DeathScreen>().BackgroundTexture = Tex("death background");
        level.DeathScreen.GetComponent<DeathScreen>().TextColor = Color.red;
        InGameMenuScreen menu = Menu<InGameMenuScreen>("InGameMenu", false);
        OptionsScreen options = Menu<OptionsScreen>("InGameOptions", false);
        options.PreviousScreen = menu.gameObject;
        menu.OptionsScreen = options.gameObject;
        level.InGameMenu = menu.gameObject;

        LevelCamera(-20);
        LevelGround();
        // The platform spans x 4 to 8 with its top at 2.5; the PowerUp at (6, 3) sits just above
        // it.
        Box("Platform", 6, 2.25f, 4, 0.5f, LayerMask.NameToLayer("Platform"));

        level.EnemySpawner = Add<EnemySpawnController>(new GameObject("EnemySpawnController"), s =>
        {
            // The two enemy spawn points are at x 0 and x 20, one unit up.
            s.SpawnPoints = new[] { Child(s.gameObject, "EnemySpawn1", 0, 1).transform, Child(s.gameObject, "EnemySpawn2", 20, 1).transform };
            s.EnemiesToSpawn = new[] { MeleeEnemy }; s.MaxEnemiesAtOnce = 2; s.TimeBetweenSpawns = new Vector2(8, 12);
        });

        // The Heart heals 4 and has no body, so it stays at height 0.5 near the spawn.
        Pickup("Heart", new Vector3(-12, 0.5f, 0), 4, false, false);
        Pickup("PowerUp", new Vector3(6, 3, 0), 0, true, false);
        GameObject candy = Box("Candy", -8, 0.5f, 0.5f, 0.5f);
        Add<ScoreTrigger>(candy, s => { s.ScoreValue = 100; s.GainItem = "candy"; });
        // Josh is a trigger box that does not fall (gravity 0) and carries LockedCharacter for
        // Josh.
        GameObject josh = Box("Josh", 12, 1, 1, 2, 0, "Untagged", true);
        Add<Rigidbody2D>(josh, b => b.gravityScale = 0);
        Add<LockedCharacter>(josh, l => l.CharacterName = CharacterName.Josh);
        GameObject exit = Box("LevelTransition", 27, 1, 1, 2, 0, "Untagged", true);
        // The exit leads to the level whose value is one higher, modulo 9: value 3 leads to 4, and
        // value 8 wraps to 0.
        Add<LevelTransition>(exit, t => t.LevelToTransitionTo = (MajorLevel)(((int)name + 1) % 9));
    }
}
