// Stand-in for the Unity engine's Application, Screen, SystemInfo and Handheld: this machine as an Android device.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English = 10, Russian = 30, Arabic = 1, German = 15, Spanish = 34, Portuguese = 28, French = 14, Turkish = 37, Unknown = 42 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        private static string persistentPath;

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version { get; set; } = "1.0.0";
        public static string identifier => "com.game.client";
        public static string bundleIdentifier => identifier;
        public static string productName => "Game";
        public static string companyName => "Game";
        public static string unityVersion => "stand-in";
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// Reachability is fixed at a local network here, while Unity reports the device's current
        /// connection, or NotReachable when there is none.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();

        // Where PlayerPrefs and saved files live: a folder beside the program unless the host points it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                persistentPath ??= Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;

        internal static bool quitRequested;

        /// <summary>
        /// Quit only sets the flag and raises quitting, and the program keeps running, while in
        /// Unity the player closes.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            quitting?.Invoke();
        }

        internal static void ForwardLog(string message, LogType type) => logMessageReceived?.Invoke(message, string.Empty, type);

        // Opening a link is logged; there is no browser.
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi => 320f;
        /// <summary>
        /// The safe area is always the whole screen here, with no notch or rounded corners cut off
        /// as a device may have.
        /// </summary>
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device";
        public static string deviceModel => "stand-in";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => "Android OS (stand-in)";
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "stand-in";
    }

    public static class Handheld
    {
        // How many times the device was asked to vibrate.
        public static int vibrations { get; private set; }
        public static void Vibrate() => vibrations++;
    }
}
