// Stand-in for the Unity engine's static services: Time, Input, Application, Screen, Debug,
// PlayerPrefs (in memory), Resources, SceneManager, Random, Mathf and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 can report a press in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void Clear()
        {
            mouseDown = false;
            keysDown.Clear();
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Fixed at Android in this stub, whatever the real platform, while Unity reports the
        /// platform that is running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// Unity ends the player, and does nothing in the Editor. This stub only logs and sets a
        /// flag for the host.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        /// <summary>Set by the host.</summary>
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1080, height = 1920, refreshRate = 60 };
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so unlike Unity nothing survives a restart of the program.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// TextAssets are the files under Resources/ beside the program; GameObjects (or a component of
    /// one) are the prefabs the host registered, null where none is; art is a blank placeholder.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset { name = assetName, text = File.ReadAllText(file) } as T;
                }
                return null;
            }
            if (Host.prefabs.TryGetValue(path, out Object prefab))
            {
                return prefab as T ?? (prefab as GameObject).GetComponent<T>();
            }
            if (typeof(T) == typeof(GameObject) || (typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(ParticleSystem)))
            {
                return null;
            }
            // Unity returns null for a missing asset. Here, other types get a blank placeholder
            // instead, made once for each path and type and then shared.
            if (!placeholders.TryGetValue((path, typeof(T)), out Object asset))
            {
                asset = typeof(T) == typeof(ParticleSystem)
                    ? Host.Asset(() => new GameObject(assetName)).AddComponent(typeof(T))
                    : (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = assetName;
                placeholders[(path, typeof(T))] = asset;
            }
            return (T)asset;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loaded at the end of the frame: what is not DontDestroyOnLoad goes, then the host builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingScene = sceneBuildIndex;
        }
    }
}
