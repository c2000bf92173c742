// The start: does the engine's part. It loads the scene, then reads commands from standard input,
// one a line, and passes them on as frames, input callbacks and button clicks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        var scene = GameScene.Load();
        // ReadLine gives null at the end of input, which ends the loop and the program.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Execute(scene, line);
        }
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same on any machine. Text that is not
    /// a number throws a FormatException, which Execute catches.
    /// </summary>
    static float Number(string text) => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

    /// <summary>A button that is not interactable ignores the click, as in Unity.</summary>
    static void Click(Button button)
    {
        if (button.interactable) button.onClick.Invoke();
    }

    public static void Execute(GameScene scene, string line)
    {
        // Runs of spaces count as one. A blank line gives no words, so FirstOrDefault is null and
        // the line is ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var press = new InputAction.CallbackContext(true);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                // Each command matches only with its exact word count. Any other count falls
                // through to the unknown-command message.
                case "launch" when words.Length == 1:
                    scene.Launcher.OnLaunch(press);
                    break;
                case "testlaunch" when words.Length == 1:
                    scene.Player.OnTestLaunch(press);
                    break;
                case "move" when words.Length == 3:
                    scene.Player.OnMovement(new InputAction.CallbackContext(false, new Vector2(Number(words[1]), Number(words[2]))));
                    break;
                case "wait" when words.Length == 2:
                    scene.Wait(Number(words[1]));
                    break;
                case "shop" when words.Length == 1:
                    Click(scene.ShopButton);
                    break;
                case "play" when words.Length == 1:
                    Click(scene.PlayButton);
                    break;
                case "buy" when words.Length == 3:
                    // An unknown row leaves row null and an unknown track name gives null, so both
                    // reach the message below.
                    scene.Shop.ListingScripts.TryGetValue(words[1], out var row);
                    var track = words[2] == "Power" ? row?.Power : words[2] == "Duration" ? row?.Duration : words[2] == "Rarity" ? row?.Rarity : null;
                    if (track == null) Console.WriteLine($"No shop row {words[1]} with a track {words[2]} (Power, Duration or Rarity)");
                    else Click(track.Button);
                    break;
                case "menu" when words.Length == 2:
                    if (!GameScene.RunMenu(words[1])) Console.WriteLine($"No menu command {words[1]}");
                    break;
                case "status" when words.Length == 1:
                    Status(scene);
                    break;
                default:
                    Console.WriteLine($"Unknown command: {line.Trim()}");
                    break;
            }
        }
        catch (FormatException)
        {
            // A bad number gets a plain message instead of an error log. This catch has to stay
            // ahead of the general one.
            Console.WriteLine($"Not a number in: {line.Trim()}");
        }
        catch (Exception e)
        {
            // A script's exception is logged and the game goes on, as in Unity.
            Debug.LogError(e);
        }
    }

    static void Status(GameScene scene)
    {
        var player = scene.Player;
        var sprite = player.GetComponent<SpriteRenderer>();
        Console.WriteLine($"height {scene.Hud.Text.text} | coins {scene.Shop.QoinAmountText.text} | sky limit {scene.Map.SkyLimitText.text}");
        Console.WriteLine($"player {(player.gameObject.activeSelf ? "shown" : "hidden")} at {player.transform.position}, speed {player.Speed}, sprite {sprite.sprite?.name}{(sprite.flipX ? " flipped" : "")}");
        var active = new[] { ("Jetpack", player.JetpackActive), ("Wings", player.WingsActive), ("Shield", player.ShieldActive), ("Magnet", player.MagnetActive), ("Multiplier", player.MultiplierActive) };
        Console.WriteLine("power-ups: " + string.Join(" ", active.Where(p => p.Item2).Select(p => p.Item1).DefaultIfEmpty("none")));
        var arrow = scene.Launcher.Arrow.transform;
        Console.WriteLine($"launcher state {scene.Launcher.State}, arrow angle {arrow.eulerAngles.z:F1}, scale {arrow.localScale.y:F2}");
        var audio = scene.Music.GetComponent<AudioSource>();
        Console.WriteLine($"music {audio.clip?.name ?? "none"} at volume {audio.volume:F2}{(audio.isPlaying ? "" : ", ended")}");
        // Chunks whose object has been destroyed compare equal to null and are left out.
        var levels = scene.Map.generatedObjects.Where(level => level.Value != null).Select(level => level.Key).ToList();
        // Takes children that have a PickUp but no CoinPickup, so coins stay out of the list.
        var powerUps = levels.SelectMany(level => scene.Map.generatedObjects[level].transform.Cast<Transform>()
            .Where(t => t.GetComponent<PickUp>() != null && t.GetComponent<CoinPickup>() == null).Select(t => $"{t.name} on level {level}"));
        // Min and Max throw on an empty list, hence the Any check.
        Console.WriteLine(levels.Any() ? $"chunk levels {levels.Min()} to {levels.Max()}; power-ups {string.Join(", ", powerUps.DefaultIfEmpty("none"))}" : "no chunk levels");
        Console.WriteLine($"sky breached banner {(scene.Banner.activeSelf ? "shown" : "hidden")}");
        foreach (var row in scene.Shop.ListingScripts.Values)
        {
            var tracks = new[] { row.Power, row.Duration, row.Rarity }.Select(t =>
                $"[{t.ButtonText.text}, {t.Slider.value}/{t.Slider.maxValue}{(t.Button.interactable ? "" : ", not clickable")}]");
            Console.WriteLine($"shop {row.Name.text}: {string.Join(" ", tracks)}");
        }
    }
}
