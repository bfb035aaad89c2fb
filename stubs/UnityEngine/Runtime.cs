// Stand-in for Unity's application services (the engine can't be had here): Application, Debug,
// PlayerPrefs, Handheld, Time, Screen, Input, Camera and immediate-mode GUI. What Unity would show or
// play is printed one line each; screen, pointer and save path are set by the player.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        internal static Application.LogCallback callback;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? string.Empty : type == LogType.Warning ? "warning: " : "error: ";
            Engine.Print(prefix + text);
            if (callback != null)
            {
                // The stack trace argument is always empty here, where Unity passes one.
                callback(text, string.Empty, type);
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static string identifier { get; set; } = "com.example.phonics";

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, null);
        }

        /// <summary>Loads at the end of the frame; the operation is done once the scene is built.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.RequestLoad(name, operation);
            return operation;
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, while Unity opens it in the system's handler.
            Engine.Print("open url: " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            Debug.callback = handler;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only for the life of the process, unlike Unity, which keeps prefs across
        /// runs.
        /// </summary>
        private static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return s_Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value;
        }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput,
        Hidden,
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit,
    }

    public static class Handheld
    {
        /// <summary>
        /// Plays nothing, ignores the colour and both modes, and always reports true.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Engine.Print("movie: " + path);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 2048;
        public static int height { get; set; } = 1536;
        public static float dpi { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    /// <summary>Maps screen and world points one to one.</summary>
    public class Camera : Behaviour
    {
        private static readonly Camera s_Main = new Camera();

        public static Camera main { get { return s_Main; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>
    /// Records the texts drawn in the frame's OnGUI; a button is pressed by clicking its text, which
    /// GUI.Button reports once in the next frame.
    /// </summary>
    public static class GUI
    {
        private static readonly List<string> s_Drawn = new List<string>();
        private static readonly List<string> s_Frame = new List<string>();
        private static string s_Click;

        public static IList<string> DrawnTexts { get { return s_Drawn.AsReadOnly(); } }

        public static void Click(string text)
        {
            s_Click = text;
        }

        public static void Box(Rect position, string text)
        {
            s_Frame.Add(text);
        }

        /// <summary>
        /// The Rect is ignored: a press is matched by text alone, not by where the pointer is as in
        /// Unity.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            s_Frame.Add(text);
            if (s_Click == text)
            {
                s_Click = null;
                return true;
            }
            return false;
        }

        internal static void Draw(string text)
        {
            s_Frame.Add(text);
        }

        internal static void BeginFrame()
        {
            s_Frame.Clear();
        }

        internal static void EndFrame()
        {
            s_Drawn.Clear();
            s_Drawn.AddRange(s_Frame);
        }

        internal static void Reset()
        {
            s_Frame.Clear();
            s_Drawn.Clear();
            s_Click = null;
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void Label(string text)
        {
            GUI.Draw(text);
        }

        public static void EndArea()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }
}
