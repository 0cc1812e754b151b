using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The command reader that stands in for a player: one command a line, then one frame. Main and
/// the tests drive it.
/// </summary>
public static class Host
{
    const string Usage = "commands: click NAME | type NAME TEXT | choose NAME N | press KEY | release KEY | axis NAME VALUE"
        + " | point NAME | touch X Y Z | untouch | pos NAME X Y Z | wait N | block X Y Z | show";
    static Action touching;
    static GameObject touchBody;
    static Collision touchCollision;

    /// <summary>Resets the engine, registers the scenes, loads "Main menu" and runs two frames: the
    /// load happens at the end of the first, the Start calls in the second.</summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        touching = null;
        Scenes.Register();
        SceneManager.LoadScene("Main menu");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command and its frames; returns what was printed meanwhile.</summary>
    public static string Do(string line)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Run(line.TrimEnd('\r', '\n')); }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(e.Message + "\n" + Usage);
        }
        catch (Exception e) { Console.WriteLine(e); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    static void Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        int frames = 1, n = a.Length;
        switch (a[0])
        {
            case "click":
                Input.mousePosition = Find(Words(a, 1, n)).transform.position;
                Input.SetKey(KeyCode.Mouse0, true);
                Engine.Frame();
                Input.SetKey(KeyCode.Mouse0, false);
                break;
            case "point":
                Input.mousePosition = Find(Words(a, 1, n)).transform.position;
                break;
            case "type":
                // The rest of the line after NAME and one space; TextMeshPro's input ends in U+200B.
                string text = line.Substring(line.IndexOf(a[1], a[0].Length) + a[1].Length);
                Find(a[1]).GetComponentInChildren<TMP_Text>().text = (text.Length > 0 ? text.Substring(1) : "") + "\u200B";
                break;
            case "choose":
                Find(Words(a, 1, n - 1)).GetComponentInChildren<TMP_Dropdown>().value = int.Parse(a[n - 1]);
                break;
            case "press":
            case "release":
                Input.SetKey(Enum.Parse<KeyCode>(a[1], true), a[0] == "press");
                break;
            case "axis":
                Input.SetAxis(Words(a, 1, n - 1), float.Parse(a[n - 1]));
                break;
            case "touch":
                Untouch();
                Vector3 p = V(a, 1);
                Chunk chunk = ChunkAt(p, out _);
                if (chunk == null) throw new ArgumentException("no chunk at " + p);
                // The ground check 0.17 above the block's top: within the cast's 0.2, clear of its
                // 0.15 radius.
                Transform body = Comp<PlayerMovement>().transform;
                body.position += p + new Vector3(.5f, 1.17f, .5f) - body.GetChild(2).position;
                touchBody = body.gameObject;
                touchCollision = new Collision(chunk.gameObject, new ContactPoint(p + new Vector3(.5f, 1, .5f), Vector3.up));
                touching = () => { if (touchBody.activeInHierarchy) touchBody.SendMessage("OnCollisionStay", touchCollision); };
                Engine.PhysicsStep += touching;
                break;
            case "untouch":
                Untouch();
                break;
            case "pos":
                Find(Words(a, 1, n - 3)).transform.position = V(a, n - 3);
                break;
            case "wait":
                frames = int.Parse(a[1]);
                break;
            case "block":
                ChunkAt(V(a, 1), out int id);
                Console.WriteLine(id);
                break;
            case "show":
                foreach (GameObject o in Engine.Objects().Where(o => o.activeInHierarchy))
                {
                    int depth = 0;
                    for (Transform t = o.transform.parent; t != null; t = t.parent) depth++;
                    Vector3 q = o.transform.position;
                    var label = o.GetComponent<TMP_Text>();
                    Console.WriteLine($"{new string(' ', 2 * depth)}{o.name} ({q.x:0.##}, {q.y:0.##}, {q.z:0.##})"
                        + (label != null ? " \"" + label.text.Replace("\n", "\\n") + "\"" : ""));
                }
                break;
            default:
                throw new ArgumentException("unknown command " + a[0]);
        }
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    static string Words(string[] a, int from, int to) => string.Join(" ", a[from..to]);

    static Vector3 V(string[] a, int i) => new Vector3(float.Parse(a[i]), float.Parse(a[i + 1]), float.Parse(a[i + 2]));

    static T Comp<T>() => Engine.Objects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    // The topmost (last drawn) active object with that name or showing that text.
    static GameObject Find(string name) =>
        Engine.Objects().LastOrDefault(o => o.activeInHierarchy && (o.name == name || o.GetComponent<TMP_Text>()?.text.TrimEnd('\u200B') == name))
        ?? throw new ArgumentException("no active object " + name);

    // The chunk holding the block in cell p (LoadWorld puts chunk id at id * ChunkSize) and its ID.
    static Chunk ChunkAt(Vector3 p, out int id)
    {
        int size = VoxelData.ChunkSize;
        var key = new Vector3(Mathf.FloorToInt(p.x / size), Mathf.FloorToInt(p.y / size), Mathf.FloorToInt(p.z / size));
        Chunk c = Comp<LoadWorld>()?.getChunk(key);
        Vector3 l = p - key * size;
        id = c == null ? 0 : c.voxelMap[(int)l.x, (int)l.y, (int)l.z].BlockID;
        return c;
    }

    static void Untouch()
    {
        if (touching == null) return;
        Engine.PhysicsStep -= touching;
        touching = null;
        if (touchBody.activeInHierarchy) touchBody.SendMessage("OnCollisionExit", touchCollision);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // Saves, presets and PlayerPrefs go to args[0], by default ~/.local/share/VoxelParkour; the
        // levels come from args[1], by default StreamingAssets in the project root, beside example/.
        string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(local, "VoxelParkour"));
        Application.streamingAssetsPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "../../../../StreamingAssets"));
        Console.WriteLine("persistentDataPath: " + Application.persistentDataPath + "\nstreamingAssetsPath: " + Application.streamingAssetsPath);
        Host.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Console.Write(Host.Do(line));
        PlayerPrefs.Save();
    }
}
