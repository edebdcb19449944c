// Stand-in for the Unity engine: Debug, Application, Screen, Input, KeyCode, PlayerPrefs and the field attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write("", Text(message), LogType.Log);
        public static void LogWarning(object message) => Write("Warning: ", Text(message), LogType.Warning);
        public static void LogError(object message) => Write("Error: ", Text(message), LogType.Error);
        public static void LogException(Exception exception) =>
            Write("Exception: ", exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace);
        static string Text(object m) => m == null ? "Null" : m.ToString();
        static void Write(string prefix, string message, LogType type, string stack = null)
        {
            Console.Out.WriteLine(prefix + message);
            Raise(message, stack ?? "", type);
        }
        static void Raise(string condition, string stack, LogType type)
        {
            var h = Application.LogHandlers;
            if (h == null) return;
            foreach (Application.LogCallback d in h.GetInvocationList())
                try { d(condition, stack, type); } catch (Exception e) { Console.Out.WriteLine("Exception: " + e.GetType().FullName + ": " + e.Message); }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback LogHandlers;
        public static event LogCallback logMessageReceived { add => LogHandlers += value; remove => LogHandlers -= value; }
        /// <summary>Stand-in hook: set by Quit(); the start ends the run after that frame.</summary>
        public static bool QuitRequested;
        public static void Quit() => QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// Width and height start at 1920 by 1080 and change only here; the fullscreen argument is
        /// ignored, while Unity's SetResolution also sets the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressedNext = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static readonly bool[] heldNext = new bool[3], heldNow = new bool[3], down = new bool[3], up = new bool[3];

        /// <summary>Pointer in screen pixels; the start sets it.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool anyKeyDown => pressed.Count > 0 || down[0] || down[1] || down[2];
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key) || key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && down[key - KeyCode.Mouse0];
        public static bool GetMouseButton(int button) => heldNow[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        /// <summary>Stand-in hook: GetKeyDown(key) and anyKeyDown are true during the next frame only.</summary>
        public static void PressKey(KeyCode key) => pressedNext.Add(key);
        /// <summary>Stand-in hook: the button's held state from the next frame on.</summary>
        public static void SetMouseButton(int button, bool held) => heldNext[button] = held;

        internal static void BeginFrame()
        {
            pressed.Clear(); pressed.UnionWith(pressedNext); pressedNext.Clear();
            for (int i = 0; i < 3; i++)
            {
                down[i] = heldNext[i] && !heldNow[i];
                up[i] = !heldNext[i] && heldNow[i];
                heldNow[i] = heldNext[i];
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cwtd-playerprefs.json");

        static Dictionary<string, JsonElement> Values()
        {
            if (values != null) return values;
            try { values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)); } catch { }
            return values ??= new Dictionary<string, JsonElement>();
        }
        /// <summary>
        /// Each set writes the whole file at once; Unity keeps changes in memory and writes them on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, object v) { Values()[key] = JsonSerializer.SerializeToElement(v); Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values().TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static void Save()
        {
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values())); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments; in Unity, Header, Range and Tooltip keep them for the
    /// inspector to use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
