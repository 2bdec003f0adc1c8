// Stand-in for the Unity engine's camera, application, logging, prefs, resources, audio, textures,
// renderers, legacy animation and particles (outside code, not in this project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                return EngineDriver.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Always maps as an unrotated orthographic camera, even when orthographic is false,
            // unlike Unity, which uses the camera's projection and rotation.
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English }
    public enum LogType { Error, Warning, Log }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always English here, unlike Unity, which reports the language of the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// Always NotReachable here, unlike Unity, which reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        /// <summary>The folder named by the environment variable STREAMING_ASSETS, else StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Environment.GetEnvironmentVariable("STREAMING_ASSETS") ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
        /// <summary>
        /// Only prints the address here, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { EngineDriver.Print("url " + url); }
        /// <summary>
        /// Only prints and sets a flag for the driver here, unlike Unity, which ends the player.
        /// </summary>
        public static void Quit()
        {
            EngineDriver.Print("quit");
            EngineDriver.QuitRequested = true;
        }
        internal static void Log(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
        internal static void ClearLogHandlers() { logMessageReceived = null; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return EngineDriver.DebugBuild; } }
        static void Write(string kind, object message, LogType type)
        {
            EngineDriver.Print(kind + message);
            Application.Log(message + "", type);
        }
        public static void Log(object message) { Write("log: ", message, LogType.Log); }
        public static void LogWarning(object message) { Write("warning: ", message, LogType.Warning); }
        public static void LogError(object message) { Write("error: ", message, LogType.Error); }
        /// <summary>
        /// The context is ignored here; Unity uses it to point at that object from the editor
        /// console.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { EngineDriver.Exception(e); }
    }

    /// <summary>Editor drawing: nothing to do outside the editor.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>Kept in a JSON file: PLAYER_PREFS names it, else PlayerPrefs.json in the user's data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        internal static string path;

        static string DefaultPath()
        {
            return Environment.GetEnvironmentVariable("PLAYER_PREFS")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-host", "PlayerPrefs.json");
        }

        internal static void Open(string file)
        {
            path = file ?? DefaultPath();
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }
        static PlayerPrefs() { Open(null); }

        /// <summary>
        /// Writes the whole file on every set here, unlike Unity, which writes to disk on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int def = 0)
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : def;
        }
        public static string GetString(string key, string def = "")
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
        }
    }

    /// <summary>Loads from the Resources folder beside the program: NAME.png is a Texture2D, NAME.json a
    /// ScriptableObject ({"class": ..., "fields": {...}}).</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Clear() { cache.Clear(); }

        public static T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
        public static Object Load(string name) { return Load(name, typeof(Object)); }
        public static Object Load(string name, Type type)
        {
            if (cache.TryGetValue(name, out Object found) && type.IsInstanceOfType(found)) return found;
            string basePath = Path.Combine(EngineDriver.ResourcesFolder, name);
            Object loaded = null;
            if (File.Exists(basePath + ".png") && type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(basePath + ".png"));
                tex.name = Path.GetFileName(name);
                loaded = tex;
            }
            else if (File.Exists(basePath + ".json"))
                loaded = Asset.FromJson(File.ReadAllText(basePath + ".json"), Path.GetFileName(name));
            if (loaded != null && type.IsInstanceOfType(loaded)) cache[name] = loaded;
            return type.IsInstanceOfType(loaded) ? loaded : null;
        }
    }

    /// <summary>Reads an asset written as JSON into the fields of the class it names.</summary>
    internal static class Asset
    {
        internal static Object FromJson(string json, string name)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            Type type = FindType(doc.RootElement.GetProperty("class").GetString());
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            so.name = name;
            if (doc.RootElement.TryGetProperty("fields", out JsonElement fields)) Fill(so, fields);
            return so;
        }

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        static void Fill(object target, JsonElement fields)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(target, Value(p.Value, f.FieldType));
            }
        }

        static object Value(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, e.GetString());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray)
                return e.EnumerateArray().Select(x => Value(x, type.GetElementType())).ToArray().ToTypedArray(type.GetElementType());
            if (typeof(AudioClip).IsAssignableFrom(type)) return new AudioClip { name = e.GetString() };
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(2, 2) { name = e.GetString() };
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                GameObject prefab = EngineDriver.Prefab(e.GetString());
                EngineDriver.KeepAsset(prefab);
                return type == typeof(GameObject) ? prefab : (object)prefab.AddComponent(type);
            }
            object value = Activator.CreateInstance(type);
            Fill(value, e);
            return value;
        }

        static Array ToTypedArray(this object[] items, Type element)
        {
            Array a = Array.CreateInstance(element, items.Length);
            Array.Copy(items, a, items.Length);
            return a;
        }
    }

    // ----- audio -----
    public class AudioClip : Object
    {
        /// <summary>A placeholder clip lasts a second unless a set-up says otherwise.</summary>
        public float length = 1;
        public AudioClip() { }
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake;
        public int priority = 128;
        public bool ignoreListenerVolume;
        float endsAt = -1;

        public bool isPlaying { get { return clip != null && endsAt >= 0 && (loop || Time.time < endsAt); } }
        static void Sound(AudioClip c, bool muted)
        {
            if (c != null && !muted && !AudioListener.pause && AudioListener.volume > 0) EngineDriver.Print("sound " + c.name);
        }
        public void Play()
        {
            if (clip == null) return;
            // The end time comes from clip.length alone, so pitch does not shorten or lengthen
            // play as it does in Unity.
            endsAt = Time.time + clip.length;
            Sound(clip, mute);
        }
        public void Stop() { endsAt = -1; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        /// <summary>
        /// volumeScale is ignored here, unlike Unity, which scales the sound's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { Sound(c, mute); }
    }

    // ----- textures and renderers -----
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipmap arguments are ignored here, unlike Unity, which creates the
        /// texture in that format and with mipmaps if asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        /// <summary>Decodes a PNG or JPG; the texture takes the picture's size.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }
        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
    }

    /// <summary>Reads a local file at once; there is no network here.</summary>
    public class WWW : IDisposable
    {
        readonly byte[] data;
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public WWW(string url)
        {
            string file = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(file)) data = File.ReadAllBytes(file);
            else error = "404 Not Found: " + url;
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (data != null) tex.LoadImage(data); }
        public void Dispose() { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Only the texture's name is kept: rect, pivot and pixelsPerUnit are ignored and the
        /// sprite holds no texture, unlike Unity's Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { name = texture ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        Material own;
        /// <summary>The renderer's own copy of its shared material, made on first use, so a clone's
        /// changes leave the prefab's alone (a prefab's own renderer gives the shared one).</summary>
        public Material material
        {
            get
            {
                if (gameObject.inert) return sharedMaterial;
                return own ?? (own = new Material { name = sharedMaterial.name, mainTexture = sharedMaterial.mainTexture, color = sharedMaterial.color });
            }
        }
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    // ----- legacy animation and particles -----
    public class AnimationClip : Object
    {
        public float length = 1;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        public float time;
        public float speed = 1;
        public float length;
    }

    /// <summary>Plays its clip in a loop: only the state's time and speed are kept.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        AnimationState state;

        public AnimationState this[string name]
        {
            get
            {
                if (clip == null || clip.name != name) return null;
                return state ?? (state = new AnimationState { length = clip.length });
            }
        }
    }

    /// <summary>Legacy particles: only whether it emits is kept (a renderer stand-in draws nothing).</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = EngineDriver.activeScene };
        }
        public static void LoadScene(int buildIndex) { EngineDriver.RequestLoad(buildIndex); }
        public static void LoadScene(string name) { EngineDriver.RequestLoad(EngineDriver.SceneIndex(name)); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI picture: its sprite and colour (a renderer stand-in draws nothing).</summary>
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// Does nothing here, unlike Unity, which sizes the image's RectTransform to the sprite's
        /// pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI styles: the log viewer's skin, nothing more is read here.</summary>
    public class GUISkin : ScriptableObject { }
}
