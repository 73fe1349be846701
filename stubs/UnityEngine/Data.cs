// Stand-in for Unity's assets and data: TextAsset, textures, sprites, audio clips, Resources.Load from
// Application.dataPath/Resources, PlayerPrefs kept in a file, and JsonUtility over Newtonsoft.Json.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot arguments are ignored here, so the sprite always covers its whole
        /// texture; Unity's Sprite.Create keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>path is relative to Resources/ and leaves out the file's last extension.</summary>
        public static Object Load(string path, Type type)
        {
            // Only the one Resources folder under Application.dataPath is searched, whereas Unity
            // finds assets in every Resources folder of the project.
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            var stem = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
            if (file == null) return null;
            var data = File.ReadAllBytes(file);
            var ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = null;
            if (type == typeof(TextAsset)) asset = new TextAsset(data);
            else if (ext == ".png" && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                // Only the width and height are read, as big-endian integers from the PNG header;
                // no pixels are decoded, unlike Unity.
                int be(int i) => data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
                var tex = new Texture2D(be(16), be(20)) { name = stem };
                asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (ext == ".wav" && type == typeof(AudioClip))
            {
                int le(int i) => BitConverter.ToInt32(data, i);
                int byteRate = 0, pos = 12;
                while (pos + 8 <= data.Length)
                {
                    var chunk = Encoding.ASCII.GetString(data, pos, 4);
                    if (chunk == "fmt ") byteRate = le(pos + 16);
                    if (chunk == "data") asset = new AudioClip { length = (float)le(pos + 4) / byteRate };
                    pos += 8 + le(pos + 4);
                }
            }
            if (asset != null) asset.name = stem;
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        /// <summary>
        /// Newtonsoft.Json also writes and reads public properties, whereas Unity's JsonUtility
        /// handles only serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static JObject prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() => loadedFrom = null;

        static JObject Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                }
                return prefs;
            }
        }

        static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, prefs.ToString());
        }

        static T Get<T>(string key, T defaultValue, JTokenType type) =>
            Prefs.TryGetValue(key, out var v) && v.Type == type ? v.Value<T>() : defaultValue;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
    }
}
