/*
 * Builds one text that holds the product, serial, OS and creation time, then each settings file
 * and the log under a "=====" heading line; Save writes that text to a file. A file that is null
 * or does not exist gets only its heading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mars.Common.Exceptions
{
    /// <summary>
    /// What a user sends when something went wrong: system details, the log and the settings files.
    /// </summary>
    public class ErrorReport
    {
        public ErrorReport(string logFile, IEnumerable<string> settingsFiles)
        {
            LogFile = logFile;
            // Copies the sequence, so later changes to the caller's collection do not change the
            // report.
            SettingsFiles = new List<string>(settingsFiles);
        }

        public string LogFile { get; }
        public List<string> SettingsFiles { get; }

        public string BuildText()
        {
            var text = new StringBuilder();
            text.AppendLine($"Product: {AppInfo.ProductName} {AppInfo.Version}");
            text.AppendLine($"Serial: {AppInfo.SerialNumber}");
            text.AppendLine($"OS: {Environment.OSVersion}");
            text.AppendLine($"Created: {DateTime.Now:O}");
            foreach (var file in SettingsFiles)
            {
                AppendFile(text, file);
            }
            // The log comes after all settings files.
            AppendFile(text, LogFile);
            return text.ToString();
        }

        public void Save(string fileName) => File.WriteAllText(fileName, BuildText());

        private static void AppendFile(StringBuilder text, string file)
        {
            text.AppendLine().AppendLine($"===== {file}");
            if (file != null && File.Exists(file))
            {
                // Sharing ReadWrite lets the report read a file that another writer still holds
                // open.
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    text.AppendLine(reader.ReadToEnd());
                }
            }
        }
    }
}
