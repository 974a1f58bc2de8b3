// Stand-in for the rest of the Unity engine API that the scripts call (Random, Resources, Debug, Application, Screen, audio, textures, attributes): a plain stand-in; nothing is heard or drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>max is excluded; Range(n, n) is n.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class ResourceRequest
    {
        public Object asset;
        public bool isDone { get { return true; } }
    }

    /// <summary>
    /// Reads the Resources folder beside the program: a text file is a TextAsset, NAME.prefab names
    /// one component type a line, and any other path is missing art: a blank placeholder GameObject.
    /// Loaded assets are not in the scene; only their Instantiate copies are.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load<TextAsset>(path) ?? (Object)Load<GameObject>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!assets.TryGetValue(key, out Object asset))
            {
                asset = typeof(T) == typeof(TextAsset) ? loadText(path) : loadGameObject(path);
                assets[key] = asset;
            }
            return asset as T;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // Loads at once and isDone is always true, unlike Unity, where the request can finish
            // on a later frame.
            return new ResourceRequest { asset = Load(path) };
        }

        static Object loadText(string path)
        {
            string file = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault(f => !f.EndsWith(".prefab"));
            return found == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found) };
        }

        static Object loadGameObject(string path)
        {
            var go = new GameObject(path, true);
            string prefab = Path.Combine(root, path + ".prefab");
            // A path with no prefab still returns a blank GameObject, unlike Unity's
            // Resources.Load, which gives null when no asset exists.
            if (!File.Exists(prefab)) return go;
            go.name = Path.GetFileName(path);
            foreach (string line in File.ReadAllLines(prefab).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).FirstOrDefault(t => t != null);
                if (type == null) Debug.LogError("Resources: no component type " + line + " in " + path);
                else go.AddComponent(type);
            }
            return go;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, Korean, Unknown }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MagicCube");

        /// <summary>The host sets it; the folder is made when it is read.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string culture = CultureInfo.CurrentUICulture.Name;
                if (culture.StartsWith("zh")) return culture.Contains("Hant") || culture.EndsWith("TW") || culture.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (culture.StartsWith("ja")) return SystemLanguage.Japanese;
                if (culture.StartsWith("ko")) return SystemLanguage.Korean;
                if (culture.StartsWith("en")) return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>The game is its iOS build (Game Center, iOS notifications, the App Store).</summary>
        public static RuntimePlatform platform
        {
            // Always IPhonePlayer, unlike Unity, which reports the platform actually running.
            get { return RuntimePlatform.IPhonePlayer; }
        }

        public static void Quit()
        {
            // Unity closes the player; here Quit only logs and sets QuitRequested, which stops
            // EngineHost.Frames.
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 size, unlike Unity, which reports the real screen in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Nothing is heard: it only keeps its state.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Unity plays the clip on awake when this is set; this stub never starts playing on its
        /// own.
        /// </summary>
        public bool playOnAwake = true;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>Reads the screen, which the renderer stand-in leaves blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Ignores source and destination and blanks the whole buffer, unlike Unity, which
            // copies the given screen rectangle into the texture.
            Array.Clear(pixels);
        }

        public void Apply() { }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(pixels, width, height, ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }
}
