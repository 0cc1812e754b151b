using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through example/'s host on folders of its own and drives it with the host's
/// commands, as a player would.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string root = Path.Combine(Path.GetTempPath(), "voxel-tests-" + Guid.NewGuid().ToString("N"));
    protected string Saves => Application.persistentDataPath + "/Saves/";

    protected Play()
    {
        Application.persistentDataPath = Path.Combine(root, "data");
        Application.streamingAssetsPath = Path.Combine(root, "assets");
        Directory.CreateDirectory(Application.persistentDataPath);
        Host.Start();
    }

    public void Dispose()
    {
        // Destroyed here, a scene's OnDestroy (Settingsmenu saves PlayerPrefs) writes into this test's folder.
        Engine.Reset();
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    protected static string Do(params string[] lines) => string.Concat(lines.Select(Host.Do));
    protected static string Press(string key) => Do("press " + key, "release " + key);

    protected static T Get<T>() => Engine.Objects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    protected static GameObject Obj(string name) => Engine.Objects().Last(o => o.name == name);
    protected static bool Active(string name) => Engine.Objects().Any(o => o.name == name && o.activeInHierarchy);
    protected static string Text(string name) => Obj(name).GetComponentInChildren<TMPro.TMP_Text>().text;

    /// <summary>Begins behind the expiry check (shared/DESIGN.md): hides its screen.</summary>
    protected static void PastExpiry() => Get<PiracyProtection>().piracyScreen.SetActive(false);

    /// <summary>Opens a world as WorldsUI and LevelsUI do: the mode and name in PlayerPrefs, then the scene.</summary>
    protected static LoadWorld Open(string world, int mode = 0, string scene = "Main")
    {
        PlayerPrefs.SetInt("mode", mode);
        PlayerPrefs.SetString("worldname", world);
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
        return Get<LoadWorld>();
    }

    protected static int Block(int x, int y, int z) => int.Parse(Host.Do($"block {x} {y} {z}").Trim());

    /// <summary>Drags block type `source` from the inventory onto toolbar slot `slot` (1 to 9).</summary>
    protected static void Fill(int slot, int source) =>
        Do("press E", "release E", $"point Source{source}", "press Mouse0", $"point Slot{slot}", "release Mouse0", "press E", "release E");

    /// <summary>Puts the builder at x, y, z looking down at `pitch` degrees along +z.</summary>
    protected static void Aim(float x, float y, float z, float pitch) =>
        Do($"pos Builder {x} {y} {z}", $"axis Mouse Y {-pitch / (150 * 0.016f)}", "wait 1");
}
