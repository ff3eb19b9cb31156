// Stand-in for Unity engine runtime services: Time, Debug, Application, Screen, SystemInfo, LayerMask, Physics (Unity engine).
using System;
using System.IO;
namespace UnityEngine
{
    public static class Time
    {
        internal static int s_FrameCount;
        internal static double s_Time;
        public static float time => (float)s_Time;
        /// <summary>
        /// No time scale exists in this stub, so scaled and unscaled times are always equal, unlike
        /// Unity, where Time.timeScale makes them differ.
        /// </summary>
        public static float unscaledTime => (float)s_Time;
        public static float deltaTime => Simulation.FrameTime;
        public static float unscaledDeltaTime => Simulation.FrameTime;
        public static int frameCount => s_FrameCount;
        internal static void Reset() { s_FrameCount = 0; s_Time = 0; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Emit(LogType type, string text, string stack = "")
        {
            Console.Error.WriteLine(type == LogType.Log ? text : $"[{type}] {text}" + (stack.Length > 0 ? "\n" + stack : ""));
        }
        public static void Log(object message) => Emit(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Emit(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Emit(LogType.Error, message?.ToString() ?? "Null");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        // The device's network: env GAME_OFFLINE=1 makes it offline.
        public static NetworkReachability internetReachability => Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0.0";
        public static string productName => "Game";
        // Folder for saved data: env GAME_DATA_PATH, else <user local app data>/<productName>.
        public static string persistentDataPath => Dir(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName));
        static string Dir(string p) { Directory.CreateDirectory(p); return p; }
        // Records the URL (there is no browser): last one in OpenedUrl.
        public static string OpenedUrl { get; private set; }
        public static void OpenURL(string url) { OpenedUrl = url; Debug.Log("OpenURL " + url); }
        public static void Quit() { Simulation.QuitRequested = true; }
    }

    // The clipboard: a process-wide string.
    public static class GUIUtility { public static string systemCopyBuffer { get; set; } = ""; }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width => 750;
        public static int height => 1334;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public struct LayerMask
    {
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names resolve here, unlike Unity, which also resolves layers
        /// named in the project's settings.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName) is var i && i >= 0 && layerName != "" ? i : -1;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }
    // No 3D physics scene exists in the stand-in: rays hit nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }
}
