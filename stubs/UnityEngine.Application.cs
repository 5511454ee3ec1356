// Stand-in for the Unity engine: Application (a desktop player), Screen (a portrait phone screen), SystemInfo, Debug (standard output) and Random. Renders nothing.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static partial class Application
    {
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;

        // Host hook: set when the game asks to quit; the host reads it and ends.
        public static bool QuitRequested { get; set; }
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static partial class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static partial class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        // Unity logs an exception from a game callback and goes on; FrameLoop.Errors keeps it for tests.
        public static void LogException(Exception exception)
        {
            FrameLoop.Errors.Add(exception);
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }

        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
    }

    public static partial class Random
    {
        static System.Random s_Random = new System.Random();
        // Unity's float range and value include both ends.
        static double Unit() => s_Random.Next() / (double)(int.MaxValue - 1);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Unit() * (maxInclusive - minInclusive);
    }
}
