/*
 * Holds the set of extensions a file must have to be processed, and keeps that set in application
 * settings. The set starts from the saved filter, or from every source extension the converter
 * knows when none is saved. Callers can read or replace it as positions in that known list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.PhotoProcessor.Properties;

namespace Mars.inPhoto.PhotoProcessor {
    public class FileItemFilter {
        private static readonly List<string> imageExtensions = ImageFormatConverter.SourceExtensions.ToList();
        public static IEnumerable<string> ImageExtensions => imageExtensions;

        private List<string> allowedExtensions;

        public List<string> AllowedExtensions {
            get => allowedExtensions;
            private set {
                allowedExtensions = value;
                Save();
            }
        }

        public FileItemFilter()
        {
            // Assigns the field directly, so construction does not write settings.
            var initial = Settings.Default.ExtensionsFilter ?? imageExtensions.ToArray();
            allowedExtensions = new List<string>(initial);
        }

        private void Save()
        {
            Settings.Default.ExtensionsFilter = allowedExtensions.ToArray();
            Settings.Default.Save();
        }

        public IEnumerable<int> AllowedExtensionsIndices
        {
            // An allowed extension that is absent from the known list maps to -1.
            get => allowedExtensions.Select(ext => imageExtensions.IndexOf(ext)).ToList();
            set => SetAllowedExtensionsIndices(value);
        }

        private void SetAllowedExtensionsIndices(IEnumerable<int> indices)
        {
            // An index outside the known list throws ArgumentOutOfRangeException, and going
            // through the property setter saves the new set.
            AllowedExtensions = indices
                .Select(index => imageExtensions[index])
                .ToList();
        }

        public bool IsExtensionAllowed(string extension)
        {
            // Null becomes an empty string, and the lowercased value is matched with the list's
            // case-sensitive Contains.
            return AllowedExtensions.Contains((extension ?? "").ToLowerInvariant());
        }

        public bool IsFileAllowed(string file)
        {
            return IsExtensionAllowed(Path.GetExtension(file));
        }
    }
}
