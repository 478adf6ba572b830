// The start: does the engine's and the scene's part. It builds the level in code as its scene would
// hold it (with the argument "home", the home shop alone), then runs the commands it reads, one a line,
// from the file named on the command line or from standard input. README.md lists the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Level
{
    /// <summary>
    /// Layer indices looked up once by name. Static is both the layer of the ground, walls and
    /// platforms and, as 1 &lt;&lt; Static, the player's collision mask. EnemyLayer does the same
    /// for enemies, the boss and the player's attack mask.
    /// </summary>
    static readonly int Static = LayerMask.NameToLayer("StaticEnvironment"), EnemyLayer = LayerMask.NameToLayer("Enemy");
    /// <summary>
    /// The shop built by Build, kept for PrintState, which prints only the saved coins once this
    /// reads as null.
    /// </summary>
    static ShopManager shop;

    public static void Main(string[] args)
    {
        // The level is built and stepped once before any command is read, so every command acts on
        // a scene that has already had one step.
        Build(args.Contains("home"));
        Host.Step();
        // The first argument that is not "home" names the command file; "home" may stand anywhere
        // among the arguments.
        string file = args.FirstOrDefault(a => a != "home");
        TextReader input = file == null ? Console.In : new StreamReader(file);
        for (string line; (line = input.ReadLine()) != null;)
        {
            // Blank lines and lines whose very first character is # are skipped. A # after leading
            // spaces reaches Run and is printed as an unknown command.
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            // Echoing the command first puts each command's output right under it.
            Console.WriteLine("> " + line);
            Run(line);
        }
    }

    public static void Build(bool home)
    {
        // A fresh scene comes first, so a second Build does not add to the objects of the first.
        Host.NewScene();
        var managers = Make("Managers", 0, 0);
        managers.AddComponent<AudioSource>();
        var sound = managers.AddComponent<SoundManager>();
        // Every public AudioClip field of SoundManager gets a clip named after the field, e.g.
        // MainJump, so the PlayOneShot calls have a clip to play.
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip { name = f.Name });
        // Run adds the popup, ad, banner and share panels to this object through
        // RenbeDorMain.Instance.
        Make("RenbeDorMain", 0, 0).AddComponent<RenbeDorMain>();
        // The shop is built in both modes; only the level around it depends on home.
        shop = BuildShop(home);
        if (!home) BuildLevel(managers);
        // One logging listener per EventID prints each posted event as "[event] Id param". Each
        // lambda keeps its own id, since foreach gives a fresh variable on each pass.
        foreach (EventID id in Enum.GetValues(typeof(EventID)))
            EventDispatcher.Instance.RegisterListener(id, (sender, param) => Debug.Log("[event] " + id + " " + param));
        // Loaded last, once every object exists and every field is wired.
        Host.Load();
    }

    /// <summary>
    /// Every scene object comes from here. x and y are local to parent, which is the world when
    /// parent is null. A BoxCollider2D of w by h is added only when w &gt; 0, and it is a trigger
    /// unless trigger is false; e.g. the ground, centred at 45 with w 112, spans x -11 to 101.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", float w = 0, float h = 0, bool trigger = true, int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        if (w > 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
        }
        return go;
    }

    // Wires a field by name, as the scene's serialized fields would.
    static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

    /// <summary>
    /// Marks the object with its pool name and hands it to Host.Prefab. The managers spawn copies
    /// of the returned transform from the pool of that name.
    /// </summary>
    static Transform Pooled(GameObject go, PoolObject.PoolName pool)
    {
        go.AddComponent<PoolObject>()._name = pool;
        return Host.Prefab(go).transform;
    }

    // "name:seconds:event@seconds ..." as the skeleton data would give them.
    static Spine.Animation[] Animations(string spec) => spec.Split(' ').Select(a => a.Split(':')).Select(a => new Spine.Animation(a[0], F(a[1]),
        a.Skip(2).Select(e => e.Split('@')).Select(e => new Spine.Event(F(e[1]), new Spine.EventData(e[0]))).ToArray())).ToArray();

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any machine locale; command arguments go
    /// through it too.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static ShopManager BuildShop(bool home)
    {
        var go = Make(home ? "ShopHome" : "ShopInMap", 0, 0);
        var sm = go.AddComponent<ShopManager>();
        sm.IsShopHome = home;
        // The item tab starts shown and the in-app tab hidden. This matches the on sprite given to
        // the item button and the off sprite given to the in-app one below.
        sm.GuiItem = Make("GuiItem", 0, 0, go.transform);
        sm.GuiInapp = Make("GuiInapp", 0, 0, go.transform);
        sm.GuiInapp.SetActive(false);
        // Makes a child with an Image and a Button and stores the Button in the ShopManager field
        // of the same name. Every name passed must be a public field of ShopManager, or GetField
        // gives null and the call throws.
        void Bt(string name, GameObject parent)
        {
            var b = Make(name, 0, 0, parent.transform);
            b.AddComponent<Image>();
            Set(sm, name, b.AddComponent<Button>());
        }
        // Four Text children, named name1 to name4.
        Text[] Texts(string name, GameObject parent) => Enumerable.Range(1, 4).Select(i => Make(name + i, 0, 0, parent.transform).AddComponent<Text>()).ToArray();
        foreach (var name in new[] { "BtGuiItem", "BtGuiInapp", "BtCloseShop" }) Bt(name, go);
        // Item1 to Item4 go under GuiItem and Inapp1 to Inapp4 under GuiInapp, so index i of each
        // array set below belongs to button i + 1.
        for (int i = 1; i <= 4; i++)
        {
            Bt("Item" + i, sm.GuiItem);
            Bt("Inapp" + i, sm.GuiInapp);
        }
        sm.StateBtGuiItem = new[] { new Sprite { name = "item_on" }, new Sprite { name = "item_off" } };
        sm.StateBtGuiInapp = new[] { new Sprite { name = "inapp_on" }, new Sprite { name = "inapp_off" } };
        sm.BtGuiItem.GetComponent<Image>().sprite = sm.StateBtGuiItem[0];
        sm.BtGuiInapp.GetComponent<Image>().sprite = sm.StateBtGuiInapp[1];
        sm.TxtPriceItems = Texts("TxtPriceItem", sm.GuiItem);
        sm.TxtPriceInapps = Texts("TxtPriceInapp", sm.GuiInapp);
        sm.TxtCoinInapps = Texts("TxtCoinInapp", sm.GuiInapp);
        foreach (var name in new[] { "TxtTotalCoin", "TxtHp", "TxtDamage", "TxtBulletNumber" })
            Set(sm, name, Make(name, 0, 0, go.transform).AddComponent<Text>());
        // Each of these arrays has four entries, one per button: Inapp1 pairs 200 coins with 1.99,
        // and Item4 pairs with 120.
        sm.CoinInapps = new[] { 200, 600, 1400, 8000 };
        sm.PriceInapps = new[] { 1.99f, 4.99f, 9.99f, 49.99f };
        sm.PriceItems = new[] { 50, 80, 100, 120 };
        // PanelTip needs a RectTransform for its anchored y. PrintState reads that y and the Text
        // of its first child, so TxtTip must stay child 0.
        sm.PanelTip = new GameObject("PanelTip", typeof(RectTransform));
        sm.PanelTip.transform.parent = go.transform;
        sm.PanelTip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -70);
        Make("TxtTip", 0, 0, sm.PanelTip.transform).AddComponent<Text>();
        return sm;
    }

    static void BuildLevel(GameObject managers)
    {
        // The ground's top is at y 0 (centre -0.5, height 1), and the wall spans x -11 to -10 and
        // y 0 to 10. Only these StaticEnvironment pieces stop the player's moves.
        Make("Ground", 45, -0.5f, null, "Ground", 112, 1, false, Static);
        Make("Wall", -10.5f, 5, null, "Wall", 1, 10, false, Static);
        // Tagged Through, so Controller2D lets the player jump up through it and drop down through
        // it while input.y is -1.
        Make("Platform", 3, 2.4f, null, "Through", 3, 0.2f, false, Static);
        Make("PosPlayerBegin", 0, 1);

        var go = Make("Player", 0, 1, null, "Player");
        var player = go.AddComponent<Player>();
        // Make added no collider here. This GetComponent relies on the Controller2D fetched below
        // being on the object already, since its RequireComponent brings a BoxCollider2D.
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(0.8f, 1.6f);
        box.isTrigger = true;
        // Only the StaticEnvironment layer blocks the player's moves; traps, pickups and enemies
        // on other layers do not stop it.
        go.GetComponent<Controller2D>().collisionMask = 1 << Static;
        var skeleton = go.AddComponent<SkeletonAnimation>();
        // Durations are in seconds, e.g. run lasts 0.6.
        skeleton.animations = Animations("idle:1 run:0.6 jump:0.8 hurt:0.4 attack1:0.5 attack2:0.5 fire:0.4 die:1");
        // Each listed animation name goes into the Player field "spine_" + name, e.g. spine_run =
        // "run", so each name needs such a field.
        foreach (var a in skeleton.animations) Set(player, "spine_" + a.name, a.name);
        go.AddComponent<AudioSource>();
        player.moveSpeed = 6;
        player.numberOfJumpMax = 2;
        player.allowSlideWall = true;
        player.wallJumpClimb = new Vector2(7.5f, 16);
        player.wallJumpOff = new Vector2(8.5f, 7);
        player.wallLeap = new Vector2(18, 17);

        var attack = go.AddComponent<PlayerAttackController>();
        attack.ShieldEff = Make("ShieldEff", 0, 0, go.transform);
        attack.healthEff = Make("HealthEff", 0, 0, go.transform);
        attack.HurtEffect = Make("HurtEffect", 0, 0, go.transform);
        // The three effects start hidden. PrintState reports whether the shield and health ones
        // are shown.
        foreach (var effect in new[] { attack.ShieldEff, attack.healthEff, attack.HurtEffect }) effect.SetActive(false);
        attack.FirePoint = Make("FirePoint", 0, 0.2f, go.transform).transform;
        attack.MeleePoint = Make("MeleePoint", 0, 0, go.transform).transform;
        // A 0.3 by 0.2 trigger with no gravity, so the velocity that BulletPlayer.Init sets
        // carries it in a straight line.
        attack.BuletPrefab = Host.Prefab(Make("BulletPlayer", 0, 0, null, "BulletPlayer", 0.3f, 0.2f));
        attack.BuletPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        attack.BuletPrefab.AddComponent<BulletPlayer>();
        attack.BulletSpeed = 12;
        attack.fireDelay = 0.2f;
        attack.fireRate = 0.5f;
        // Attacks only hit colliders on the Enemy layer.
        attack.CollisionMask = 1 << EnemyLayer;
        attack.areaSize = 1.2f;
        attack.attackRate = 0.4f;
        attack.allowMeleeAttack = attack.allowRangeAttack = true;
        go.AddComponent<PlayerInput>();

        // A child of the player, so it moves with it.
        Make("Main Camera", 0, 0, go.transform, "MainCamera", 24, 14);
        var shadow = Make("Shadow", 0, -0.8f, go.transform);
        // The shadow shares the player's animation array.
        shadow.AddComponent<SkeletonAnimation>().animations = skeleton.animations;
        shadow.AddComponent<ShadowMain>();
        var healthBar = Make("HealthBar", 0, 0).AddComponent<HealthBar>();
        healthBar.forceGroundSprite = Make("Bar", 0, 0, healthBar.transform).transform;

        // Solid boxes on layer 0, which is not on the player's collision mask, so they do not
        // block its moves.
        Make("Trap", 8, 0.25f, null, "Trap", 1, 0.5f, false);
        // TrapLuaxoay gets 30 for angle and 1 for duration. Traplua hangs 4 below this pivot and
        // turns with it, and PrintState prints the pivot's signed angle.
        var swing = Make("TrapLuaxoay", 12, 5).AddComponent<TrapLuaxoay>();
        swing.angle = 30;
        swing.duration = 1;
        Make("Traplua", 0, -4, swing.transform, "Traplua", 1, 1);
        Make("TrapSaw", 16, 0.5f, null, "TrapSaw", 1, 1, false);
        string[] pickups = { "Shield", "Mushroom1", "Mushroom2", "Mushroom3", "Mushroom4", "Bullet", "StarKey" };
        // Seven pickups sit at x 20 to 26, each tagged "ItemBounus_" + name; e.g. StarKey is
        // tagged ItemBounus_StarKey and sits at x 26.
        for (int i = 0; i < pickups.Length; i++) Make(pickups[i], 20 + i, 1, null, "ItemBounus_" + pickups[i], 0.5f, 0.5f);
        Make("CheckPoint", 30, 0.5f, null, "CheckPoint", 0.5f, 1);
        var icon = Make("ShopIcon", 34, 1, null, "Untagged", 1.5f, 2).AddComponent<ShopIconInMap>();
        icon.Tip = Make("ShopTip", 0, 1.5f, icon.transform);

        // These pool names are the keys that the managers and BulletPlayer look up in
        // PoolManager.Pools.
        foreach (var pool in new[] { "Item", "Enemy", "Effect", "Boss3Bullet" }) Make("Pool" + pool, 0, 0).AddComponent<SpawnPool>().poolName = pool;
        var enemies = managers.AddComponent<EnemyManager>();
        // The order gives the index that EnemyManager.CreatEnemy takes: MO1 is 0 and ChuotChui is
        // 6.
        enemies.Enemies = new[] { "MO1", "MO2", "MO3", "MO4", "MO5", "MO6", "ChuotChui" }
            .Select(n => Pooled(Make(n, 0, 0, null, "Enemy", 1, 1, false, EnemyLayer), PoolObject.PoolName.Enemy)).ToArray();
        var items = managers.AddComponent<ItemManager>();
        items.BoxBonus = Pooled(Make("BinhBonus", 0, 0, null, "Untagged", 1, 1), PoolObject.PoolName.Item);
        items.StatueBonus = Pooled(Make("Gift", 0, 0, null, "Untagged", 1, 1), PoolObject.PoolName.Item);
        items.Coin = Pooled(Make("Coin", 0, 0, null, "Untagged", 0.4f, 0.4f), PoolObject.PoolName.Item);
        // ItemManager.CreatCoinBonus pushes each coin with AddForce, which needs this body.
        items.Coin.gameObject.AddComponent<Rigidbody2D>();
        var effects = managers.AddComponent<EffManager>();
        effects.DustEff = Pooled(Make("DustEff", 0, 0), PoolObject.PoolName.Effect);
        effects.SmokeJumpEff = Pooled(Make("SmokeJumpEff", 0, 0), PoolObject.PoolName.Effect);
        // Spawn markers sit at x 40, 44 and 46 and are named e.g. PoolEnemyMO1.
        foreach (var (x, type) in new[] { (40, PoolEnemy.EnemyPoolType.MO1), (44, PoolEnemy.EnemyPoolType.BinhBonus), (46, PoolEnemy.EnemyPoolType.Gift) })
            Make("PoolEnemy" + type, x, 1, null, "Untagged", 0.5f, 0.5f).AddComponent<PoolEnemy>().type = type;

        var archer = Make("Archer", 50, 1);
        // The -1 x scale mirrors the archer's children, so FirePoint's local x of -0.6 lands at
        // world x 50.6.
        archer.transform.localScale = new Vector3(-1, 1, 1);
        var range = archer.AddComponent<RangeAttack>();
        range.FirePoint = Make("FirePoint", -0.6f, 0, archer.transform).transform;
        // PrintState lists the active objects named Arrow.
        range.BuletPrefab = Host.Prefab(Make("Arrow", 0, 0, null, "Untagged", 0.4f, 0.1f));
        range.BuletPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        range.BulletSpeed = 6;
        range.fireDelay = 0.3f;
        range.fireRate = 1;

        Make("Pillar", 64, 0.75f, null, "Wall", 0.5f, 1.5f, false, Static);
        // The spikes span x 76 to 85, and the ledge spans x 81.5 to 84.5 at y 2.4.
        Make("Spikes", 80.5f, 0.25f, null, "Trap", 9, 0.5f, false);
        Make("Ledge", 83, 2.4f, null, "Through", 3, 0.2f, false, Static);
        var bossObject = Make("Boss3", 75, 1, null, "Boss", 2, 2, false, EnemyLayer);
        var boss = bossObject.AddComponent<Boss3>();
        boss.anim = bossObject.AddComponent<SkeletonAnimation>();
        // The attack and skill animations fire a shoot event at 0.5 s and 0.6 s.
        boss.anim.animations = Animations("idle:1 attack:1:shoot@0.5 skill:1.2:shoot@0.6 hurt:0.4 die:1 win:1");
        // These names must match the ones in the animation list above.
        boss.Idle = "idle";
        boss.Attack1 = "attack";
        boss.AttackSkill = "skill";
        boss.Hurt = "hurt";
        boss.Die = "die";
        boss.Win = "win";
        boss.HP = 100;
        boss.MaxThrowToUseSkill = 3;
        // A marker at world x 60, with no parent.
        boss.MinAttack = Make("MinAttack", 60, 0).transform;
        boss.BulletCreat = Make("BulletCreat", 0, 0, bossObject.transform).transform;
        boss.HealthBar = Make("BossHealthBar", 0, 1.5f, bossObject.transform).transform;
        // Hidden at the start; PrintState prints hidden until it is shown.
        boss.HealthBar.gameObject.SetActive(false);
        // Hidden at the start; it spans x 83.5 to 86.5 at y 3.
        boss.MovePlatform = Make("MovePlatform", 85, 3, null, "Untagged", 3, 0.2f, false, Static);
        boss.MovePlatform.SetActive(false);
        // A solid 0.3 box with a default Rigidbody2D, so unlike the arrow it falls.
        var bullet = Make("BulletBoss3", 0, 0, null, "Untagged", 0.3f, 0.3f, false);
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<SpriteRenderer>();
        Make("SmokeGround", 0, -0.15f, bullet.transform);
        Make("SmokeWall", -0.15f, 0, bullet.transform);
        var bulletBoss = bullet.AddComponent<BulletBoss3>();
        bulletBoss.TimeLife = 3;
        bulletBoss.SmokeEff = Host.Prefab(Make("Smoke", 0, 0)).transform;
        // Made a prefab only after its children and BulletBoss3 are set, so the copies carry them.
        boss.BulletPrefab = Host.Prefab(bullet).transform;
        Make("EndMap", 95, 1, null, "EndMap", 1, 2);

        // Added last, once Player and the shop exist. Its Start calls Player.Init one frame after
        // registering its listeners.
        var gamePlay = managers.AddComponent<GamePlayManager>();
        gamePlay.Player = player;
        gamePlay.ShopInMap = shop.gameObject;
    }

    public static void Run(string line)
    {
        // The first word picks the command. The remainder is split both at spaces into a and at |
        // into parts, and each command reads the form it needs; e.g. "popup Hi|Text here" gives
        // parts Hi and "Text here".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        string[] a = rest.Split(' '), parts = rest.Split('|');
        var main = RenbeDorMain.Instance.gameObject;
        switch (words[0])
        {
            case "hold":
                // "hold a+d 0.5" holds A and D, parsed ignoring case, together for 0.5 s. It then
                // releases both and steps once more.
                var keys = a[0].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                foreach (var key in keys) Host.Hold(key);
                Wait(F(a[1]));
                foreach (var key in keys) Host.Release(key);
                Host.Step();
                break;
            // A press is a 0.02 s hold, which is one step when Time.deltaTime is 0.02, plus the
            // step after release.
            case "press": Run("hold " + a[0] + " 0.02"); break;
            case "wait": Wait(F(a[0])); break;
            case "click": Host.Click(F(a[0]), F(a[1])); Host.Step(); break;
            case "tap": Host.Tap(new Vector2(F(a[0]), F(a[1]))); Host.Step(); break;
            // The remainder is passed whole, spaces included.
            case "type": Host.Type(rest); Host.Step(); break;
            case "button": Host.Press(rest); Host.Step(); break;
            case "state": PrintState(); break;
            case "screen": foreach (var drawn in Host.Drawn) Console.WriteLine(drawn); break;
            case "relife": Object.FindObjectOfType<Player>().Relife(); break;
            // Takes two or three | parts; a missing third one becomes an empty string.
            case "popup": main.AddComponent<PanelPopupMessage>().SetParams(parts[0], parts[1], parts.Length > 2 ? parts[2] : ""); break;
            case "ads": main.AddComponent<PanelFullAds>().SetParams(parts[0], parts[1]); break;
            // The first part is parsed as a number.
            case "banner": main.AddComponent<BFNotification>().SetParameters(F(parts[0]), parts[1]); break;
            case "share": main.AddComponent<FBScript>(); break;
            // Makes the archer fire at once, outside its own timing.
            case "enemyfire": Object.FindObjectOfType<RangeAttack>().Fire(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// Rounds to whole steps: 0.5 s at a deltaTime of 0.02 gives 25 steps, and anything under half
    /// a step gives 0.
    /// </summary>
    static void Wait(float seconds) => Host.Step((int)Math.Round(seconds / Time.deltaTime));

    /// <summary>
    /// Maps a z angle of 0 to 360 onto -180 to 180, e.g. 330 prints as -30, so swings to either
    /// side print as signed angles.
    /// </summary>
    static float Angle(Transform t) => t.rotation.eulerAngles.z > 180 ? t.rotation.eulerAngles.z - 360 : t.rotation.eulerAngles.z;

    /// <summary>
    /// The player, boss, pool, trap and arrow lines print only when a Player exists, which it does
    /// not in home mode. The shop line prints whenever the shop is still there.
    /// </summary>
    static void PrintState()
    {
        Console.WriteLine($"time {Time.time:F2}");
        var player = Object.FindObjectOfType<Player>();
        if (player != null)
        {
            // The sides met by the last Controller2D.Move, which clears them on each call.
            var c = player.controller.collisions;
            var attack = player.GetComponent<PlayerAttackController>();
            var skeleton = player.GetComponent<SkeletonAnimation>();
            Console.WriteLine($"game {GamePlayManager.instance.state}; player at {player.transform.position} facing {(player.isFacingRight ? "right" : "left")}, " +
                $"anim {skeleton.AnimationName}, colour {skeleton.skeleton.color}, health {player.Health}/{player.maxHealth}, " +
                $"bullets {attack.BulletNumber}, god mode {player.IsGodMode}, shield shown {attack.ShieldEff.activeSelf}, health effect shown {attack.healthEff.activeSelf}, " +
                $"collisions below {c.below} above {c.above} left {c.left} right {c.right}");
            Console.WriteLine($"health bar {Object.FindObjectOfType<HealthBar>().forceGroundSprite.localScale.x:F2}");
            var boss = Object.FindObjectOfType<Boss3>();
            // A flipped skeleton prints as facing right.
            Console.WriteLine((boss == null ? "boss gone" : $"boss hp {boss.HP}, anim {boss.anim.AnimationName}, facing {(boss.anim.skeleton.flipX ? "right" : "left")}, " +
                $"colour {boss.anim.skeleton.color}, health bar " + (boss.HealthBar.gameObject.activeSelf ? boss.HealthBar.localScale.x.ToString("F2") : "hidden")) +
                $"; move platform {(GameObject.Find("MovePlatform") != null ? "shown" : "hidden")}");
            // Only the active children of each pool are listed, each with its position and signed
            // z angle.
            foreach (var pool in PoolManager.Pools)
                Console.WriteLine($"pool {pool.Key}: " + string.Join(", ", Enumerable.Range(0, pool.Value.transform.childCount).Select(pool.Value.transform.GetChild)
                    .Where(t => t.gameObject.activeSelf).Select(t => $"{t.name} at {t.position} z {Angle(t):F0}")));
            Console.WriteLine($"trap angle {Angle(Object.FindObjectOfType<TrapLuaxoay>().transform):F1}, shadow {Object.FindObjectOfType<ShadowMain>().GetComponent<SkeletonAnimation>().skeleton.color}, " +
                $"shop tip {(Object.FindObjectOfType<ShopIconInMap>().Tip.activeSelf ? "shown" : "hidden")}");
            foreach (var arrow in Host.Scene.Where(o => o.name == "Arrow" && o.activeInHierarchy))
                Console.WriteLine($"archer's arrow at {arrow.transform.position}, x scale {arrow.transform.localScale.x}");
        }
        // With the shop gone, only the saved coins are printed.
        if (shop == null)
        {
            Console.WriteLine($"shop gone; coins saved {GameData.GetCoin()}");
            return;
        }
        var tip = shop.PanelTip;
        // The tab reads as items whenever GuiItem is active.
        Console.WriteLine($"shop {(shop.gameObject.activeSelf ? "open" : "closed")}, tab {(shop.GuiItem.activeSelf ? "items" : "in-app")} " +
            $"(sprites {shop.BtGuiItem.GetComponent<Image>().sprite.name}, {shop.BtGuiInapp.GetComponent<Image>().sprite.name}), " +
            $"coin {shop.TxtTotalCoin.text}, hp {shop.TxtHp.text}, bullets {shop.TxtBulletNumber.text}, " +
            $"tip \"{tip.transform.GetChild(0).GetComponent<Text>().text}\" at y {tip.GetComponent<RectTransform>().anchoredPosition.y:F0}; coins saved {GameData.GetCoin()}");
    }
}
