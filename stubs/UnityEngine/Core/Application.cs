// Stand-in for Unity's UnityEngine.Application (engine not shipped): paths under a folder the host
// chooses, Quit ending the host, and the log callback.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataRoot = Path.Combine(Path.GetTempPath(), "normerix-player");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The folder under which the stand-in keeps persistent data, cache and data paths; set by the host.</summary>
        public static string DataRoot
        {
            get => _dataRoot;
            set => _dataRoot = value;
        }

        private static string Sub(string name)
        {
            var path = Path.Combine(_dataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath => Sub("persistent");

        public static string temporaryCachePath => Sub("cache");

        public static string dataPath => Sub("data");

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            Lifecycle.Quit();
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
