/*
 * Until Init sets the file name, every write is silently dropped; Init creates the data folder and
 * picks a separate file for the console program. Each entry is appended under a lock as one line
 * holding the time to the millisecond, the level and the message.
 */
using System;
using System.IO;

namespace Mars.Common.Logging
{
    /// <summary>
    /// The application log: one text file in the data folder, one line per entry.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();

        public static string FileName { get; private set; }

        public static void Init()
        {
            Directory.CreateDirectory(AppInfo.DataDirectory);
            // The console program writes log_cli.txt and the GUI writes log.txt, so the two never
            // mix their lines.
            FileName = Path.Combine(AppInfo.DataDirectory, AppInfo.IsCli ? "log_cli.txt" : "log.txt");
        }

        public static void Debug(string message) => Write("DEBUG", message);
        public static void Info(string message) => Write("INFO", message);
        public static void Warn(string message) => Write("WARN", message);
        public static void Error(string message) => Write("ERROR", message);

        public static void DebugFormat(string format, params object[] args) => Debug(Format(format, args));
        public static void InfoFormat(string format, params object[] args) => Info(Format(format, args));
        public static void WarnFormat(string format, params object[] args) => Warn(Format(format, args));
        public static void ErrorFormat(string format, params object[] args) => Error(Format(format, args));

        /// <summary>
        /// With no arguments the text is used as it is, so messages that contain braces do not go
        /// through string.Format.
        /// </summary>
        private static string Format(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);

        private static void Write(string level, string message)
        {
            if (FileName == null) return;
            // The lock keeps lines from different threads whole and in order within this process.
            lock (sync)
            {
                try
                {
                    File.AppendAllText(FileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
                catch (IOException)
                {
                    // A log that can't be written must not stop the application.
                }
            }
        }
    }
}
