// Stand-in for the Unity engine's runtime services (UnityEngine): coroutines and yield
// instructions, Time, Input, Screen, Application, PlayerPrefs, Debug, Resources, SystemInfo,
// GUIUtility, TextEditor and scene management. Plain in-memory versions that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Func<bool> wait;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Step()
        {
            wait = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Finish();
                    return;
                }
                switch (top.Current)
                {
                    case null: return;
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        wait = () => Time.time >= until - 1e-5f;
                        return;
                    case CustomYieldInstruction y:
                        wait = () => !y.keepWaiting;
                        return;
                    case Coroutine c:
                        if (c.done) continue;
                        c.waiters.Add(this);
                        wait = () => false;
                        return;
                    case AsyncOperation op:
                        wait = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default: return;
                }
            }
        }

        void Finish()
        {
            done = true;
            Host.Finished(this);
            foreach (Coroutine w in waiters.ToList()) if (!w.done) w.Step();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses a key (or Mouse0..2); GetKeyDown holds for the next frame.</summary>
        public static void Press(KeyCode key) { if (held.Add(key)) pressed.Add(key); }
        /// <summary>Host: releases a key; GetKeyUp holds for the next frame.</summary>
        public static void Release(KeyCode key) { if (held.Remove(key)) released.Add(key); }
        /// <summary>Host: sets an axis such as "Horizontal".</summary>
        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(pressed); up.UnionWith(released);
            pressed.Clear(); released.Clear();
        }
        internal static void Reset() { held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        /// <summary>
        /// An axis the host never set reads as 0 here, whereas Unity throws an ArgumentException
        /// for an axis name not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return Mathf.Sign(GetAxis(axisName)) * (GetAxis(axisName) == 0 ? 0 : 1); }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() { return $"{width} x {height}"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>The monitor's resolutions, lowest first as the engine lists them.</summary>
        public static Resolution[] resolutions { get; set; } = DefaultResolutions();
        static Resolution[] DefaultResolutions() { return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } }; }

        /// <summary>
        /// The new size shows in width and height at once, while Unity applies a resolution switch
        /// only when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; resolutions = DefaultResolutions(); }
    }

    public enum SystemLanguage { Catalan, English, Spanish, French, German, Italian, Portuguese, Unknown }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Spanish;
        /// <summary>
        /// Fixed at true, unlike Unity, where this is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Nothing closes here: the request is only flagged for the host and logged, whereas a
        /// Unity player shuts down.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device";
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences live only in this dictionary for the life of the process, while Unity writes
        /// them to persistent storage.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        /// <summary>Host: every line logged, in order.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>Host: whether lines are printed to the console.</summary>
        public static bool Echo = true;
        static void Write(string level, object message)
        {
            string line = level + message;
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        public static void Log(object message, Object context = null) { Write("", message); }
        public static void LogWarning(object message, Object context = null) { Write("Warning: ", message); }
        public static void LogError(object message, Object context = null) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Host: the folder that stands for Resources (beside the program by default).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Asset<T>(file);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(Asset<T>).Where(a => a != null).ToArray();
        }
        static T Asset<T>(string file) where T : Object
        {
            // Only text assets load: for any type TextAsset cannot be assigned to, such as a
            // texture, Load gives null and LoadAll skips the file even when it exists.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class GUIStyle
    {
        public bool richText = true;
    }

    public class TextEditor
    {
        public string text = "";
        public bool multiline;
        public GUIStyle style = new GUIStyle();
        /// <summary>
        /// Selection is not tracked, so this does nothing and Copy always takes the whole text,
        /// unlike Unity, where Copy takes only the selected part.
        /// </summary>
        public void SelectAll() { }
        public void Copy() { GUIUtility.systemCopyBuffer = text; }
        public void Paste() { text = GUIUtility.systemCopyBuffer; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Advance() { if (progress < 0.9f) progress = Mathf.Min(0.9f, progress + 0.3f); }
        internal void Complete() { progress = 1f; isDone = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.SceneName(Host.ActiveSceneIndex), buildIndex = Host.ActiveSceneIndex };
        }
        public static void LoadScene(int sceneBuildIndex) { Host.RequestSceneLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Host.RequestSceneLoad(Host.SceneIndexOf(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Host.AddOperation(op);
            return op;
        }
    }
}
