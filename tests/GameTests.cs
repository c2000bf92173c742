using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, through the example's scene and commands.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own freshly loaded scene
    /// through this field.
    /// </summary>
    readonly GameScene scene = GameScene.Load();
    AudioSource Music => scene.Music.GetComponent<AudioSource>();
    SpriteRenderer Sprite => scene.Player.GetComponent<SpriteRenderer>();

    public void Dispose() => Engine.Unload();

    /// <summary>
    /// Commands run one after another in the given order, so a "wait" in the list comes after the
    /// commands before it.
    /// </summary>
    void Run(params string[] commands) => Array.ForEach(commands, c => Program.Execute(scene, c));

    /// <summary>A clone of a prefab next to the player, as the map would place it.</summary>
    GameObject Drop(GameObject prefab, float dx = 0)
    {
        var go = UnityEngine.Object.Instantiate(prefab);
        // Only x is offset from the player, so with dx 0 the clone sits right on the player.
        go.transform.position = scene.Player.transform.position + new Vector3(dx, 0, 0);
        return go;
    }

    /// <summary>Carries the player up level by level, a frame each, so the map keeps up; it touches nothing.</summary>
    void Climb(float height)
    {
        var collider = scene.Player.GetComponent<Collider2D>();
        // With the collider off the climb touches no coins or hazards; it comes back on after the
        // last frame.
        collider.enabled = false;
        // The bound of height plus one step, together with Math.Min below, makes the last frame
        // land exactly on height: for Climb(41), y runs 0, 2.56 … 40.96, then 43.52, which is
        // below 43.56 and is clamped to 41.
        for (var y = 0f; y < height + 2.56f; y += 2.56f)
        {
            scene.Player.transform.position = new Vector3(0, Math.Min(y, height), 0);
            Engine.Step(GameScene.Frame);
        }
        collider.enabled = true;
    }

    /// <summary>
    /// Returns the prefab itself, not a clone, from the first power-up entry whose prefab has a T
    /// component; First throws if there is none.
    /// </summary>
    GameObject PowerUp<T>() => scene.Map.powerUpData.First(d => d.Prefab.GetComponent<T>() != null).Prefab;

    static void Near(double expected, double actual, double tolerance = 0.05) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    [Fact]
    public void LaunchSwingsTheArrowPulsesItAndLaunchesAlongItWithMappedStrength()
    {
        var launcher = scene.Launcher;
        var arrow = launcher.Arrow.transform;
        // All four durations set to 1 make the swing and pulse timings fixed, so the waits below
        // land at known points.
        launcher.AngleDurationMin = launcher.AngleDurationMax = launcher.ScaleDurationMin = launcher.ScaleDurationMax = 1;
        Run("launch", "wait 1.5");
        // The stub reads angles back in 0..360, so 340 is the arrow turned 20 degrees clockwise.
        Near(340, arrow.eulerAngles.z, 1);
        Run("launch", "wait 1");
        Near(1.5, arrow.localScale.y);
        Run("launch");
        // The launch is expected along the arrow, 20 degrees (π/9) from vertical, with strength
        // 45: x about 45 × sin 20° ≈ 15.4 and y about 45 × cos 20° ≈ 42.3, each within 1.
        Near(45 * Math.Sin(Math.PI / 9), scene.Player.Speed.x, 1);
        Near(45 * Math.Cos(Math.PI / 9), scene.Player.Speed.y, 1);
        Assert.True(scene.Player.CanControl);
    }

    [Fact]
    public void FlightFallsSteersWithinMaxSpeedAndIsShownAndFollowed()
    {
        Run("testlaunch", "move 1 0", "wait 0.5");
        var player = scene.Player.transform.position;
        Near(8, scene.Player.Speed.x, 0.001);
        Near(15, scene.Player.Speed.y, 0.001);
        Near(8.71, player.y);
        // The HUD drops the fraction rather than rounding: a height of 8.71 shows as "8 m".
        Assert.Equal("8 m", scene.Hud.Text.text);
        // The camera is expected at the player's x and y with z -10, the background at 0.95 of the
        // player's height, and the shadow on the player at z 1.
        Assert.Equal(new Vector3(player.x, player.y, -10), scene.Camera.transform.position);
        Near(player.y * 0.95, scene.Background.transform.position.y, 0.001);
        Assert.Equal(new Vector3(player.x, player.y, 1), scene.Shadow.transform.position);
    }

    [Fact]
    public void MapMakesLevelsAheadRemovesThemBehindAndWeighsCoinsByHeight()
    {
        var map = scene.Map;
        // Coins are forced on and balconies off, and the two zeroed weights are what the Copper
        // and Gold sprite checks below depend on.
        map.QoinProbability = 1;
        map.SideProbability = 0;
        map.coinData[0].Probability[1].Weight = map.coinData[1].Probability[0].Weight = 0;
        Run("play", "wait 0.1");
        var levels = map.generatedObjects;
        Assert.Equal(10, levels[6].GetComponentInChildren<CoinPickup>().NominalValue);
        Climb(56.32f);
        // The climb ends at 56.32 = 22 × 2.56. Range(14, 16) covers levels 14 through 29, so eight
        // levels below level 22 and seven above are expected to remain. Destroyed levels compare
        // equal to null.
        Assert.Equal(Enumerable.Range(14, 16), levels.Keys.Where(l => levels[l] != null).OrderBy(l => l));
        Assert.Equal("Copper", levels[14].GetComponentInChildren<CoinPickup>().GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Gold", levels[28].GetComponentInChildren<CoinPickup>().GetComponent<SpriteRenderer>().sprite.name);
        map.QoinProbability = 0;
        map.SideProbability = 1;
        Run("play", "wait 0.1");
        Climb(41f);
        levels = map.generatedObjects;
        // Range(8, 16) covers levels 8 through 23; with balconies forced on, only levels 16 and up
        // are expected to carry a BalconyKiller.
        Assert.All(Enumerable.Range(8, 16), l => Assert.Equal(l > 15, levels[l].GetComponentInChildren<BalconyKiller>() != null));
    }

    [Fact]
    public void OnlyPowerUpsTheShopHasOpenedSpawnAboveLevel15()
    {
        scene.Map.QoinProbability = scene.Map.SideProbability = 0;
        foreach (var item in scene.Shop.ListingSource) item.Rarity[0].Value = 1;
        Run("shop", "play", "wait 0.1");
        Climb(51.2f);
        // The climb to 51.2 = 20 × 2.56 makes these levels. Range(12, 16) takes levels 12 through
        // 27, and the first four, 12 to 15, are expected to have no pickup.
        var pickups = Enumerable.Range(12, 16).Select(l => scene.Map.generatedObjects[l].GetComponentInChildren<PickUp>()).ToList();
        Assert.All(pickups.Take(4), Assert.Null);
        Assert.All(pickups.Skip(4), p => Assert.True(p is MagnetPickUp || p is DoublePickUp));
    }

    [Fact]
    public void CoinsAddTheirValueTimesTheMultiplierAndTheMagnetPullsThemIn()
    {
        var coin = scene.Map.coinPrefab;
        // This changes the prefab itself, so every clone dropped afterwards is worth 10.
        coin.GetComponent<CoinPickup>().NominalValue = 10;
        Drop(coin);
        Run("wait 0.1", "menu SetMagnetFromEditor");
        Assert.Equal("10  <sprite=0>", scene.Shop.QoinAmountText.text);
        Drop(coin, 1.5f);
        var far = Drop(coin, 3);
        Run("wait 0.2");
        // With the magnet, the coin 1.5 away is pulled in and collected, while the one 3 away
        // stays at x 3: 10 + 10 = 20.
        Assert.Equal(20, scene.Shop.QoinAmount);
        Assert.Equal(3, far.transform.position.x);
        Drop(PowerUp<DoublePickUp>());
        Run("wait 0.1");
        Drop(coin);
        Run("wait 0.1");
        // After the double pickup one more coin adds 2 × 10, taking 20 to 40.
        Assert.Equal(40, scene.Shop.QoinAmount);
    }

    [Fact]
    public void PickupsApplyTheBoughtStepsUntilTheirTimersRunOutAndAJetpackReplacesWings()
    {
        var player = scene.Player;
        scene.Map.SideProbability = 0;
        scene.Shop.QoinAmount = 1000;
        scene.Shop.HeightReached = 100;
        // A best height of 100 lets the Jetpack purchases go through, unlike the height of 10 in
        // the shop test, where the Jetpack row shows Locked.
        Run("shop", "buy Jetpack Power", "buy Jetpack Duration", "buy Jetpack Duration", "play");
        Drop(PowerUp<WingsPickUp>());
        Run("wait 0.1");
        Assert.True(player.WingsActive && player.WingsSprite.enabled);
        Drop(PowerUp<JetPackPickUp>());
        // The jetpack and the wings are picked up in the same frame, and afterwards the wings are
        // expected to be off.
        Drop(PowerUp<WingsPickUp>());
        Run("wait 0.1");
        Assert.False(player.WingsActive || player.WingsSprite.enabled);
        // With zero initial speed the jetpack's push is the only lift: near 20 up after one second
        // and gone a second later.
        player.InitialSpeed = Vector2.zero;
        Run("testlaunch", "wait 1");
        Near(20, player.Speed.y, 0.2);
        Run("wait 1");
        Assert.False(player.JetpackActive || player.JetpackSprite.enabled);
    }

    [Fact]
    public void BalconyKnocksDownUnlessAShieldTakesItAWallPushesBackAndTheGroundLoses()
    {
        var player = scene.Player;
        Run("testlaunch");
        Drop(PowerUp<ShieldPickUp>());
        Run("wait 0.1");
        Drop(scene.Map.sideObjectPrefab);
        Run("wait 0.1");
        // The shield taken first absorbs the first balcony: control stays, the player still rises,
        // and the shield is used up.
        Assert.True(player.CanControl && player.Speed.y > 0 && !player.ShieldActive);
        Drop(scene.Map.sideObjectPrefab);
        Run("wait 0.1");
        Assert.False(player.CanControl);
        Near(-11, player.Speed.y, 0.01);
        Assert.Equal("Damaged", Sprite.sprite.name);
        // Moving the player to x 5.7 is expected to meet a wall, which sets the speed in x to
        // exactly -8.
        player.transform.position = new Vector3(5.7f, player.transform.position.y, 0);
        Run("wait 0.1");
        Assert.Equal(-8, player.Speed.x);
        Run("wait 2");
        Assert.True(scene.GameMaster.GameFinished && !player.Simulate);
    }

    [Fact]
    public void AnOutcomeEndsTheRunOnceHandsTheBestHeightToTheShopAndPlayResets()
    {
        var gm = scene.GameMaster;
        Run("launch");
        // Climb(70.6) ends exactly at 70.6, and the best height is then expected as the whole
        // metres, 70.
        Climb(70.6f);
        Run("wait 0.1");
        // Lose and then Win in a row: the checks below expect the run to have ended only once.
        gm.Lose();
        gm.Win();
        Assert.True(gm.GameFinished && gm.CurrentLevel == 0 && scene.Camera.Follow == null);
        Assert.Equal(70, scene.Shop.HeightReached);
        Run("play");
        Assert.Equal(Vector3.zero, scene.Player.transform.position);
        Assert.Equal(new Vector3(0, 0, -10), scene.Camera.transform.position);
        Assert.Equal(0, scene.Launcher.State);
        Assert.Equal("100 m", scene.Map.SkyLimitText.text);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, scene.Map.generatedObjects.Keys.OrderBy(l => l));
        Run("wait 0.1");
        // A second run lost below 70 leaves the best height at 70.
        gm.Lose();
        Assert.Equal(70, scene.Shop.HeightReached);
        gm.GameFinished = false;
        gm.CurrentLevel = 2;
        gm.Win();
        Assert.False(gm.GameFinished);
    }

    [Fact]
    public void TheSkyLimitWinsHidesThePlayerBreaksTheSkyAndPlayPutsItBack()
    {
        // The first child of the sky is one of its parts; its resting position is kept so the test
        // can check that play puts it back.
        var part = scene.Sky.transform.Cast<Transform>().First();
        var rest = part.localPosition;
        var breaks = 0;
        scene.Sky.OnSkyBroken.AddListener(() => breaks++);
        scene.Player.transform.position = new Vector3(0, 58, 0);
        Run("wait 0.1");
        scene.Player.transform.position = new Vector3(0, 60, 0);
        Run("wait 1.1");
        Assert.False(scene.Player.gameObject.activeSelf);
        Assert.Equal(1, scene.GameMaster.CurrentLevel);
        Assert.True(scene.Banner.activeSelf);
        Assert.Equal(1, breaks);
        Assert.Equal(Vector3.zero, part.localScale);
        Assert.NotEqual(rest, part.localPosition);
        Assert.Equal("Death", Music.clip.name);
        Run("play");
        Assert.True(scene.Player.gameObject.activeSelf && !scene.Banner.activeSelf);
        Assert.Equal(rest, part.localPosition);
        Assert.Equal(110, scene.SkyLimit.transform.position.y);
    }

    [Fact]
    public void ShopRowsLockBelowUnlockHeightAndBuyingTakesCoinsUntilTheLastStep()
    {
        var shop = scene.Shop;
        shop.QoinAmount = 150;
        shop.HeightReached = 10;
        Run("shop");
        Assert.Equal(new[] { "Multiplier", "Jetpack", "Magnet", "Shield", "Wings" }, shop.ListingScripts.Keys);
        Assert.Equal("Locked", shop.ListingScripts["Jetpack"].Power.ButtonText.text);
        var wings = shop.ListingScripts["Wings"];
        Assert.Equal("Power - 100  <sprite=0>", wings.Power.ButtonText.text);
        Run("buy Wings Power", "buy Wings Duration");
        // Power takes 100 of the 150, leaving 50, and the total is still 50 after the Duration
        // purchase.
        Assert.Equal(50, shop.QoinAmount);
        Assert.Equal("Power maximized", wings.Power.ButtonText.text);
        Assert.Equal(1, wings.Power.Slider.value);
        Assert.False(wings.Power.Button.interactable || wings.Duration.Button.interactable);
        // Calling the raise methods directly, on maxed Wings steps and on Magnet's power, is
        // expected to leave the coins at 50 and the three steps summed below at 0.
        shop.IncresePower(wings.Data);
        shop.IncresePower(shop.Listing["Magnet"]);
        shop.IncreseDuration(wings.Data);
        shop.IncreseRarity(wings.Data);
        Assert.Equal(50, shop.QoinAmount);
        Assert.Equal(0, shop.ShopProgressData["Magnet"].Power + shop.ShopProgressData["Wings"].Duration + shop.ShopProgressData["Wings"].Rarity);
    }

    [Fact]
    public void GameMusicHandsOverToMain2UnlessTheShopCancelsIt()
    {
        Run("menu FadeToGame", "wait 1");
        Assert.Equal("Main_1", Music.clip.name);
        Near(0.8, Music.volume);
        // The extra 8.6 seconds make 9.6 in all, after which the music is expected to have handed
        // over to Main_2 near volume 0.7.
        Run("wait 8.6");
        Assert.Equal("Main_2", Music.clip.name);
        Near(0.7, Music.volume);
        // Opening the shop before the handover is expected to cancel it: Shop is still playing
        // after 10 seconds, and again 12 seconds later.
        Run("menu FadeToGame", "wait 1", "shop", "wait 9");
        Assert.Equal("Shop", Music.clip.name);
        Run("wait 12");
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void ThePlayerSpriteFollowsSpeedFallingAndHurtWithItsFlip()
    {
        scene.Player.InitialSpeed = new Vector2(3, 20);
        Run("testlaunch", "wait 0.1");
        Assert.True(Sprite.sprite.name == "Fly" && Sprite.flipX);
        Run("move 1 0", "wait 0.3");
        Assert.Equal("FlyFast", Sprite.sprite.name);
        Drop(scene.Map.sideObjectPrefab);
        Run("wait 0.1");
        // A balcony hit shows Damaged without the flip, and 0.2 s later Falling with the flip
        // back.
        Assert.True(Sprite.sprite.name == "Damaged" && !Sprite.flipX);
        Run("wait 0.2");
        Assert.True(Sprite.sprite.name == "Falling" && Sprite.flipX);
    }
}
