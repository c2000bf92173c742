// The game's scene, built as the editor would have saved it: the game's own scripts and the engine
// stand-ins, with their inspector values and UnityEvents. Sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// Every step of game time is one frame of 1/60 s.
    /// </summary>
    public const float Frame = 1f / 60;

    public GameObject ShopPanel, Banner, SkyLimit;
    public Player Player;
    public PeopleLauncher Launcher;
    public GameMaster GameMaster;
    public MapGenerator Map;
    public ShopController Shop;
    public BackgroundMusicManager Music;
    public TheSkyBreaker Sky;
    public CinemachineVirtualCamera Camera;
    public HeightHUD Hud;
    public PralaxScript Background;
    public Follow Shadow;
    public Button ShopButton, PlayButton;

    /// <summary>
    /// The parent is set before localPosition. SetParent keeps the world position, so the local
    /// offset given here is what remains.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        foreach (var type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// T is added first, so GetComponent&lt;T&gt; returns it even when a later type shares its
    /// base.
    /// </summary>
    static T Add<T>(string name, Transform parent, Vector3 position = default, params Type[] types) where T : Component
    {
        return Make(name, parent, position, types.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Box expects a Collider2D on the object and fails with a null reference otherwise.
    /// </summary>
    static GameObject Box(GameObject go, float width, float height)
    {
        go.GetComponent<Collider2D>().size = new Vector2(width, height);
        return go;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// The price of each power step is 100 times its index. For example, Wings with 5 and 8 gives
    /// offers (0, 5) and (100, 8).
    /// </summary>
    static ShopItemData Item(string name, int unlockHeight, params float[] power)
    {
        var item = new ShopItemData { name = name, Name = name, Sprite = Art(name), UnlockHeight = unlockHeight };
        item.Power = power.Select((value, step) => new ShopItemOffer(100 * step, value)).ToList();
        item.GenerateDuration(3);
        item.GenerateRarity(2);
        return item;
    }

    static CoinData Coin(string name, int amount, float lowWeight, float highWeight) => new CoinData
    {
        name = name, Amount = amount, Sprite = Art(name), Probability = new List<CoinDataProbability>
        {
            new CoinDataProbability { Range = new Vector2(0, 50), Weight = lowWeight },
            new CoinDataProbability { Range = new Vector2(50, 1000), Weight = highWeight },
        },
    };

    /// <summary>Builds the scene under an inactive root, activates it and runs its first frame.</summary>
    public static GameScene Load()
    {
        var s = new GameScene();
        // The root stays inactive while everything below it is built and wired. It is activated
        // only once every field is set.
        var sceneRoot = new GameObject("Scene");
        sceneRoot.SetActive(false);
        var root = sceneRoot.transform;
        var prefabs = Make("Prefabs", root, default);
        // Templates for the map stay inactive, so they never run as part of the scene.
        prefabs.SetActive(false);
        var hud = Make("HUD", root, default).transform;

        var p = s.Player = Add<Player>("Player", root, default, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Collider2D), typeof(PlayerAnimator));
        p.InitialSpeed = new Vector2(0, 20);
        p.MaxSpeed = new Vector2(8, 30);
        p.Acceleration = new Vector2(20, 5);
        p.Gravity = 10;
        Box(p.gameObject, 0.8f, 1.2f);
        SpriteRenderer PowerUpSprite(string name)
        {
            var sprite = Add<SpriteRenderer>(name, p.transform);
            sprite.sprite = Art(name);
            sprite.enabled = false;
            return sprite;
        }
        p.ShieldSprite = PowerUpSprite("Shield");
        p.WingsSprite = PowerUpSprite("Wings");
        p.JetpackSprite = PowerUpSprite("Jetpack");
        p.MagnetSprite = PowerUpSprite("Magnet");
        p.MultiplierVisual = Make("MultiplierVisual", p.transform, default);
        p.MultiplierVisual.SetActive(false);
        var animator = p.GetComponent<PlayerAnimator>();
        animator.SpriteThreshold = new Dictionary<float, Sprite> { [0] = Art("Fly"), [5] = Art("FlyFast") };
        // The renderer starts on the same sprite that the animator uses for idle.
        animator.IdleSprite = p.GetComponent<SpriteRenderer>().sprite = Art("Idle");
        animator.FallingSprite = Art("Falling");
        animator.DamagedSprite = Art("Damaged");
        animator.SuperSpeedSprite = Art("SuperSpeed");
        animator.MaxSuperSpeedAngle = 30;

        var launcher = s.Launcher = Add<PeopleLauncher>("PeopleLauncher", root);
        launcher.Arrow = Make("Arrow", launcher.transform, default, typeof(SpriteRenderer));
        // AimTarget is 2 units up under Arrow, so it turns and scales with the arrow.
        launcher.AimTarget = Make("AimTarget", launcher.Arrow.transform, new Vector3(0, 2, 0)).transform;
        launcher.player = p;
        launcher.MinLaunchStrength = 20;
        launcher.MaxLaunchStrength = 45;
        launcher.MinScale = 0.5f;
        launcher.MaxScale = 1.5f;
        launcher.ScaleDurationMin = 0.8f;
        launcher.ScaleDurationMax = 1.2f;
        launcher.MaxAngle = 20;
        launcher.AngleDurationMin = 1;
        launcher.AngleDurationMax = 2;

        s.Camera = Add<CinemachineVirtualCamera>("Camera", root, new Vector3(0, 0, -10));
        s.Camera.Follow = p.transform;
        var gm = s.GameMaster = Add<GameMaster>("GameMaster", root);
        gm.player = p;
        gm.peopleLauncher = launcher;
        gm.cinemachineCamera = s.Camera;

        // The order must match the pickups at 263, which pair by index: Multiplier with
        // DoublePickUp, Jetpack with JetPackPickUp, then Magnet, Shield and Wings.
        var items = new List<ShopItemData>
        {
            Item("Multiplier", 0, 2, 3, 4), Item("Jetpack", 30, 15, 20, 25), Item("Magnet", 0, 2, 3, 4),
            Item("Shield", 20, 1, 2, 3), Item("Wings", 10, 5, 8),
        };
        var map = s.Map = Add<MapGenerator>("MapGenerator", root);
        map.root = p.transform;
        map.GameMaster = gm;
        map.QoinProbability = 0.5f;
        map.frontObjects = new List<FrontObjectsData> { new FrontObjectsData { name = "Window", Sprite = Art("Window") }, new FrontObjectsData { name = "Pipe", Sprite = Art("Pipe") } };
        map.sideObjects = new List<SideObjectsData> { new SideObjectsData { name = "Balcony", Sprite = Art("Balcony") }, new SideObjectsData { name = "Flowers", Sprite = Art("Flowers") } };
        // Each Pattern has the dimensions given in Size: 6 by 1 and 3 by 3.
        map.coindGroups = new List<CoinGroupData>
        {
            new CoinGroupData { Size = new Vector2Int(6, 1), Pattern = new bool[6, 1] { { true }, { true }, { true }, { true }, { true }, { true } } },
            new CoinGroupData { Size = new Vector2Int(3, 3), Pattern = new bool[3, 3] { { true, false, true }, { false, true, false }, { true, false, true } } },
        };
        map.coinData = new List<CoinData> { Coin("Copper", 10, 10, 5), Coin("Gold", 50, 1, 3) };
        map.frontObjectPrefab = Make("FrontObject", prefabs.transform, default, typeof(SpriteRenderer));
        map.sideObjectPrefab = Box(Make("SideObject", prefabs.transform, default, typeof(SpriteRenderer), typeof(Collider2D), typeof(BalconyKiller)), 2, 0.5f);
        map.coinPrefab = Box(Make("Coin", prefabs.transform, default, typeof(SpriteRenderer), typeof(Collider2D), typeof(CoinPickup)), 0.5f, 0.5f);
        var pickups = new[] { typeof(DoublePickUp), typeof(JetPackPickUp), typeof(MagnetPickUp), typeof(ShieldPickUp), typeof(WingsPickUp) };
        map.powerUpData = pickups.Select((type, i) => new PowerUpData
        {
            name = items[i].Name + " power-up", DataReference = items[i], Weight = 1,
            Prefab = Box(Make(type.Name, prefabs.transform, default, typeof(Collider2D), type), 0.8f, 0.8f),
        }).ToList();
        // At 12 wide, the sky limit spans the gap between the walls.
        s.SkyLimit = map.SkyLimit = Box(Make("SkyLimit", root, default, typeof(Collider2D), typeof(BalconyKiller)), 12, 1);
        var skyKiller = s.SkyLimit.GetComponent<BalconyKiller>();
        skyKiller.IsSkyLimit = true;
        map.SkyLimits = new List<int> { 50, 100, 150 };
        map.SkyLimitText = Add<TextMeshProUGUI>("SkyLimitText", hud);

        // The walls sit at x ±6.5 and are 1 wide, so their inner faces are at ±6.
        Box(Make("LeftWall", root, new Vector3(-6.5f, 0, 0), typeof(Collider2D), typeof(WallBounce)), 1, 1000);
        Box(Make("RightWall", root, new Vector3(6.5f, 0, 0), typeof(Collider2D), typeof(WallBounce)), 1, 1000);
        // The ground is centred at y -3 and is 2 high, so its top is at y -2.
        Box(Make("Ground", root, new Vector3(0, -3, 0), typeof(Collider2D), typeof(LoseTrigger)), 14, 2);

        s.ShopPanel = Make("ShopPanel", root, default);
        var shop = s.Shop = Add<ShopController>("Shop", s.ShopPanel.transform);
        shop.ListingSource = items;
        shop.QoinAmountText = Add<TextMeshProUGUI>("QoinAmountText", hud);
        // The row has an icon, a name and one child per track. Each track child carries a Button,
        // a text and a Slider.
        var row = shop.UpgradeShopItemPrefab = Make("ShopItem", prefabs.transform, default, typeof(ShopItemScript));
        Make("Icon", row.transform, default, typeof(Image));
        Make("Name", row.transform, default, typeof(TextMeshProUGUI));
        foreach (var track in new[] { "Power", "Duration", "Rarity" })
        {
            Make(track, row.transform, default, typeof(Button), typeof(TextMeshProUGUI), typeof(Slider));
        }

        s.Hud = Add<HeightHUD>("HeightHUD", hud, default, typeof(TextMeshProUGUI));
        s.Hud.Player = p.transform;
        s.Hud.Text = s.Hud.GetComponent<TextMeshProUGUI>();
        var music = s.Music = Add<BackgroundMusicManager>("Music", root, default, typeof(AudioSource));
        AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
        music.GetComponent<AudioSource>().clip = music.Menu = Clip("Menu", 30);
        music.Main_1 = Clip("Main_1", 8);
        music.Main_2 = Clip("Main_2", 60);
        music.Death = Clip("Death", 5);
        music.Shop = Clip("Shop", 20);
        music.MenuVolume = 0.5f;
        music.Main_1Volume = 0.8f;
        music.Main_2Volume = 0.7f;
        music.DeathVolume = 1;
        music.ShopVolume = 0.6f;
        music.FadeDuration = 0.5f;

        var banner = Add<SkyBreached>("SkyBreached", hud);
        s.Banner = banner.gameObject;
        s.Banner.SetActive(false);
        RectTransform Letters(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(banner.transform);
            return (RectTransform)go.transform;
        }
        banner.B = Letters("B");
        banner.Reached = Letters("Reached");
        // The chained assignment gives all three durations 0.3 s.
        banner.BComingTweenDuration = banner.ReachedMoveTweenDuration = banner.BSittingTweenDuration = 0.3f;
        banner.BRotationTweenDuration = 0.5f;
        // The sky sits under SkyLimit, so its parts move with the limit.
        var sky = s.Sky = Add<TheSkyBreaker>("Sky", s.SkyLimit.transform);
        // This gives four parts at x -4.5, -1.5, 1.5 and 4.5. Each one has an entry in JumpPowers
        // and RandomizationOffsets below.
        for (var i = 0; i < 4; i++)
        {
            Make("Part " + i, sky.transform, new Vector3(-4.5f + 3 * i, 0, 0), typeof(SpriteRenderer));
        }
        sky.GlobalOffset = new Vector3(4, 2, 0);
        sky.JumpPowers = new[] { 2f, 3f, 3f, 2f };
        sky.RandomizationOffsets = new[] { -1f, -0.5f, 0.5f, 1f };
        sky.TweenDuration = 1;

        s.Background = Add<PralaxScript>("Background", root);
        s.Background.playerRoot = p.transform;
        s.Background.Offset = new Vector3(0, 0, 10);
        s.Shadow = Add<Follow>("Shadow", root, new Vector3(0, 0, 1));
        s.Shadow.followTarget = p.gameObject;

        // Listeners run in the order they are added: the panel shows, then the listing updates,
        // then the music fades.
        s.ShopButton = Add<Button>("ShopButton", hud);
        s.ShopButton.onClick.AddListener(() => s.ShopPanel.SetActive(true));
        s.ShopButton.onClick.AddListener(shop.UpdateListing);
        s.ShopButton.onClick.AddListener(music.FadeToShop);
        s.PlayButton = Add<Button>("PlayButton", hud);
        s.PlayButton.onClick.AddListener(() => s.ShopPanel.SetActive(false));
        s.PlayButton.onClick.AddListener(gm.ResetPlayer);
        gm.OnPlayerRestart.AddListener(map.ResetGeneration);
        gm.OnPlayerRestart.AddListener(sky.Restart);
        gm.OnPlayerRestart.AddListener(() => s.Banner.SetActive(false));
        gm.OnPlayerRestart.AddListener(music.FadeToGame);
        skyKiller.OnPlayerHit.AddListener(sky.Break);
        skyKiller.OnPlayerHit.AddListener(music.FadeToSkyLimitReached);
        sky.OnSkyBroken.AddListener(() => s.Banner.SetActive(true));
        gm.OnWin.AddListener(() => Console.WriteLine("Win: the sky limit is broken"));
        gm.OnLose.AddListener(() => Console.WriteLine("Lose: the run ended on the ground"));
        gm.OnTotalWin.AddListener(() => Console.WriteLine("Total win: the last sky limit is broken"));
        gm.OnGameOver.AddListener(() => Console.WriteLine($"Game over: best height {gm.AlltimeMaxHeight:0} m"));

        // This runs while the root is still inactive. RunMenu finds inactive scripts too.
        RunMenu("PopulateStatic");
        sceneRoot.SetActive(true);
        // The first frame runs here, so the scene is already stepped once when Load returns.
        Engine.Step(Frame);
        return s;
    }

    /// <summary>Runs an editor ContextMenu command on whichever scene script has it.</summary>
    public static bool RunMenu(string label)
    {
        // Scripts are searched in creation order, and the first one with a matching label wins.
        // False means that no script has the label.
        foreach (MonoBehaviour script in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)))
        {
            var method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == label);
            if (method != null)
            {
                // No arguments are passed, so the command's method must take no parameters.
                method.Invoke(script, null);
                return true;
            }
        }
        return false;
    }

    /// <summary>Runs the given game time in frames of 1/60 s.</summary>
    public void Wait(float seconds)
    {
        // The frame count is rounded to the nearest frame, halves to even. For example, 0.5 s
        // gives 30 frames, while 1/120 s gives 0.5 and rounds to 0. A negative time runs nothing.
        for (var i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }
}
