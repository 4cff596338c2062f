using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Mars.Common
{
    /// <summary>
    /// The kind of device an application drives; scanner builds may run several copies at once.
    /// </summary>
    public enum DeviceType
    {
        Stub,
        Scanner
    }

    /// <summary>
    /// The running application, for code that has no ApplicationInformation at hand.
    /// </summary>
    public static class AppInfo
    {
        private const string RegistryRoot = @"Software\Mars\inPhoto";

        public static string ProductName { get; set; } = "inPhoto";
        public static DeviceType Device { get; set; }
        public static bool IsCli { get; set; }
        public static string SerialNumber { get; set; } = string.Empty;

        public static string Version
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly;
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Per-user folder for settings, profiles and logs; the environment variable moves it (tests do).
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("INPHOTO_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mars");
                }
                return Path.Combine(root, ProductName);
            }
        }

        public static string TempDir
        {
            get
            {
                var dir = Path.Combine(Path.GetTempPath(), ProductName);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static RegistryKey OpenAppRegKey() => Registry.CurrentUser.CreateSubKey(RegistryRoot);

        public static RegistryKey OpenProductRegKey() => Registry.CurrentUser.CreateSubKey(RegistryRoot + @"\" + ProductName);
    }

    /// <summary>
    /// Default locations.
    /// </summary>
    public static class Defaults
    {
        public static string ImageFolder => Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) is var pictures && !string.IsNullOrEmpty(pictures)
            ? pictures
            : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    }
}
