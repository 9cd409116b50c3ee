// Stand-in for Unity's engine services: time, input, screen, camera, resources, assets and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Here deltaTime is a writable field that Runtime sets to frameStep each frame, while
        /// Unity's deltaTime is read-only and measured from real frame time.
        /// </summary>
        public static float deltaTime;
        public static float time { get { return (float)Runtime.now; } }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist, and their numbers are not Unity's: Unity's KeyCode.A is 97, while
        /// here A is 9.
        /// </summary>
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, D, E, Q, S, W,
        Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        PageUp, PageDown
    }

    /// <summary>Keys pressed by the console player: down in one frame, up in the next, or held until released.</summary>
    public static class Input
    {
        private static readonly List<KeyCode> queued = new List<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releasing = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static void PressKey(KeyCode key) { queued.Add(key); }

        public static void HoldKey(KeyCode key) { queued.Add(key); held.Add(key); }

        public static void ReleaseKey(KeyCode key) { held.Remove(key); releasing.Add(key); }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(releasing);
            releasing.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void EndFrame()
        {
            down.ExceptWith(held);
            releasing.UnionWith(down);
            down.Clear();
        }

        internal static void Clear() { queued.Clear(); down.Clear(); up.Clear(); releasing.Clear(); held.Clear(); }

        public static bool GetKey(KeyCode key) { return down.Contains(key) || held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed writable values, while Unity's Screen.width and Screen.height are
        /// read-only and report the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives a per-platform user data folder, while this stub uses the working directory.
        /// </summary>
        public static string persistentDataPath = ".";
    }

    /// <summary>An orthographic camera: screen pixels map to world units by orthographicSize.</summary>
    public class Camera : Behaviour
    {
        internal static Camera current;

        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                // Unity returns null when no camera is tagged MainCamera, while this stub creates
                // a camera instead.
                if (!current) current = new GameObject("Main Camera").AddComponent<Camera>();
                return current;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unit, p.y + (screen.y - Screen.height / 2f) * unit, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / unit + Screen.width / 2f, (world.y - p.y) / unit + Screen.height / 2f, 0f);
        }
    }

    /// <summary>Assets under Resources/: text files are read, prefabs are placeholders, art is blank.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".csv", ".json", ".bytes" })
                {
                    string file = Path.Combine(Runtime.resourcesPath, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object found) && found) return found;
            Object made;
            // Unity returns null for a missing asset, while here any type other than TextAsset
            // always gets a new placeholder or blank instance.
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                made = Runtime.Blank(path, null);
            }
            else
            {
                made = (Object)Activator.CreateInstance(type);
                made.name = path;
            }
            cache[key] = made;
            return made;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            int n = Runtime.loadAllCount(path);
            T[] all = new T[n];
            for (int i = 0; i < n; i++)
            {
                all[i] = (T)Activator.CreateInstance(typeof(T));
                all[i].name = path + "_" + i;
            }
            return all;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutine waitFor;
        internal Func<bool> waitUntil;
        internal double resumeTime;
        internal int yieldFrame = -1;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
