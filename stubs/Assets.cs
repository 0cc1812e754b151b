// Stand-in for the Unity engine: settings kept in PlayerPrefs, and the components that would draw
// or play. Nothing is drawn and no sound is played; textures are blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Kept in memory, read from and written to a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string readFrom;
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows; this stub
        /// keeps them in a tab-separated text file under persistentDataPath and reads it again
        /// whenever that path changes.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values()
        {
            if (values != null && readFrom == FilePath) return values;
            values = new Dictionary<string, object>();
            readFrom = FilePath;
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t', 3);
                    if (p.Length < 3) continue;
                    values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                        : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
                }
            return values;
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteKey(string key) => Values().Remove(key);
        public static void SetInt(string key, int value) => Values()[key] = value;
        public static void SetFloat(string key, float value) => Values()[key] = value;
        public static void SetString(string key, string value) => Values()[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values().TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var (key, v) in Values())
                lines.Add(key + "\t" + (v is int ? "i" : v is float ? "f" : "s") + "\t" + Convert.ToString(v, CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept, and the length, channel, frequency and stream arguments are
        /// ignored; Unity creates the clip with that many samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        /// <summary>What would have sounded last, and at what pitch; nothing is played.</summary>
        public AudioClip lastPlayed;
        public float lastPitch;
        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
            lastPitch = pitch;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are dropped here; Unity's sprite uses them for its
        /// origin and size.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect };
    }
}
