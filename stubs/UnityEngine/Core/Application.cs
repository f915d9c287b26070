// Stand-in for Unity's Application, Screen, SleepTimeout, RuntimePlatform and Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = DefaultPlatform();
        /// <summary>
        /// isEditor is always false in this stub, unlike Unity, where it is true inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        static string dataPath = DefaultDataPath();

        // Like Unity's, the folder exists once asked for.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        public static void Quit() => EngineHost.QuitRequested = true;

        // No browser here: the address is printed.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        static RuntimePlatform DefaultPlatform() =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        static string DefaultDataPath() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");

        internal static void Reset()
        {
            platform = DefaultPlatform();
            targetFrameRate = -1;
            dataPath = DefaultDataPath();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here, whereas Unity reports the actual screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Resources
    {
        // Nothing is cached here, so the unload finishes at once.
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }
}
