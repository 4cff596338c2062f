using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Mars.Common.Tools
{
    /// <summary>
    /// The UI languages: English plus each satellite-resource folder next to the executable.
    /// </summary>
    public static class Languages
    {
        public class Language
        {
            public Language(string id) { Id = id; }
            public string Id { get; }
            public override string ToString() => Id;
        }

        private static readonly List<Language> list = new List<Language>();
        private static string selectedId = "en";

        public static void LoadList()
        {
            list.Clear();
            // English is always first and needs no satellite folder; a folder named en is skipped
            // so it isn't listed twice.
            list.Add(new Language("en"));
            var folder = Application.StartupPath;
            foreach (var dir in Directory.GetDirectories(folder))
            {
                var name = Path.GetFileName(dir);
                // A folder counts only with a satellite assembly in it and a name the runtime
                // knows as a culture.
                if (name != "en" && Directory.GetFiles(dir, "*.resources.dll").Any() && IsCulture(name))
                {
                    list.Add(new Language(name));
                }
            }
        }

        /// <summary>
        /// The live list: a later LoadList changes what callers already hold.
        /// </summary>
        public static IEnumerable<Language> GetList() => list;

        public static string SelectedId
        {
            get => selectedId;
            set
            {
                // An unknown name falls back to English; only the calling thread is switched here.
                selectedId = IsCulture(value) ? value : "en";
                AdjustCurrentThreadCulture();
            }
        }

        /// <summary>
        /// Gives the calling thread the selected UI language (worker threads start with the system one).
        /// </summary>
        public static void AdjustCurrentThreadCulture()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(selectedId);
        }

        private static bool IsCulture(string name)
        {
            try
            {
                // Throws CultureNotFoundException for names the runtime doesn't know.
                CultureInfo.GetCultureInfo(name);
                return true;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }
    }
}
