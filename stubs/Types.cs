// Stand-in for Unity's value types, assets, audio, UI and services, so that the game's scripts run
// under dotnet: only the members that the scripts call. What a person would see or hear outside the
// scene graph (a sound, a URL, quit, a scene load, a log line) is printed as one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        /// <summary>
        /// The arguments are dropped and the struct keeps no fields, unlike Unity's Rect, which
        /// stores its position and size.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) { return Math.Clamp(value, 0.0f, 1.0f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Say("log", "" + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Always "Game" in this stub, unlike Unity, which returns the product name set in the
        /// player settings.
        /// </summary>
        public static string productName { get { return "Game"; } }

        public static event Action quitting;

        public static void Quit()
        {
            Engine.Say("app", "quit");
            if (quitting != null)
                quitting();
        }

        public static void OpenURL(string url) { Engine.Say("url", "open " + url); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }

        // For the host, not Unity API: hands in an asset under its path. A prefab leaves the scene.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject prefab)
                prefab.isAsset = true;
            assets[path] = asset;
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    // Hands on to Newtonsoft.Json, reading the fields that Unity serializes, as Unity's does.
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    // Downloads http(s) and file URLs through the framework's own client; yield it in a coroutine.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            this.url = url;
            download = Download(url);
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !download.IsCompleted; } }
        public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
        public string text { get { return Encoding.UTF8.GetString(download.Result); } }

        // The stand-in decodes no pixels: the texture is named after its file.
        public Texture2D texture { get { return new Texture2D(0, 0) { name = Path.GetFileName(url) }; } }

        static async Task<byte[]> Download(string url)
        {
            // A file is read at once; an http download runs in the background across frames.
            if (url.StartsWith("file://"))
                return File.ReadAllBytes(new Uri(url).LocalPath);
            return await client.GetByteArrayAsync(url);
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored and only the texture's name is carried over, unlike
        /// Unity, which builds the sprite from that region of the texture's pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1.0f;

        /// <summary>
        /// Only Play sets this and only Pause or Stop clears it, so a clip that does not loop still
        /// counts as playing after its length has passed, unlike Unity, where it turns false when
        /// the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) { Engine.Say("sound", "one-shot " + clip); }

        public void Play()
        {
            isPlaying = true;
            Engine.Say("sound", "play " + clip + (loop ? " looping" : "") + " at volume " + volume);
        }

        public void Pause()
        {
            isPlaying = false;
            Engine.Say("sound", "pause " + clip);
        }

        public void Stop()
        {
            isPlaying = false;
            Engine.Say("sound", "stop " + clip);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, the scene loads at the start of the next frame.
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
