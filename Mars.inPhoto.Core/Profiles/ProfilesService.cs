/*
 * Stores named profiles as XML files, one per name, in a Profiles folder under
 * AppInfo.DataDirectory. Create and Update ask each module for the setting names it lists under
 * the chosen settings kinds, serialize their current values and write them grouped by module id,
 * together with the kinds. Apply reads the file back, deserializes each value into the module's
 * settings, saves them, records the name as the current profile in the application settings and
 * then calls each module's callback. Rename, Copy and Delete work on the files, and Rename and
 * Delete keep the current-profile setting in step with the file names.
 */
namespace Mars.inPhoto.Core.Profiles
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Common;
    using Common.Profiles;
    using Settings = Properties.Settings;

    /// <summary>
    /// Named sets of settings, one file each in the Profiles folder beside the settings: for every
    /// module, the values of the properties it lists under the profile's settings kinds (those
    /// the application allows). Applying writes them back into the settings and tells the module.
    /// </summary>
    public class ProfilesService : IProfilesService
    {
        /// <summary>
        /// Modules covered by profiles; each ModuleId becomes one module element in the file.
        /// </summary>
        private readonly ModuleAppSettings[] modules;

        public ProfilesService(ModuleAppSettings[] modules)
        {
            this.modules = modules;
        }

        public static string Folder => Path.Combine(AppInfo.DataDirectory, "Profiles");

        private static string FileOf(string name) => Path.Combine(Folder, name + ".profile");

        /// <summary>
        /// Names are file names without extension, sorted ignoring case; a missing folder gives an
        /// empty array instead of an exception.
        /// </summary>
        public string[] Profiles =>
            Directory.Exists(Folder)
                ? Directory.GetFiles(Folder, "*.profile").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToArray()
                : new string[0];

        public string CurrentProfile => Settings.Default.Profile;

        public void Create(string name, SettingsType[] types)
        {
            // Intersect drops kinds the application does not allow and removes duplicates before
            // the kinds are read and stored.
            var allowed = types.Intersect(UserProfileSettings.AllowedTypes).ToArray();
            // ToDictionary throws ArgumentException if two modules share a ModuleId, and the file
            // is then not written.
            Write(name, allowed, modules.ToDictionary(m => m.ModuleId, m => Read(m, allowed)));
            foreach (var module in modules) module.ProfileSavingCallback();
        }

        public void Apply(string name)
        {
            var profile = Load(name);
            foreach (var module in modules)
            {
                // A module with no element in the file, or a file with no modules element, is
                // skipped and its settings are left as they are.
                var values = profile.Element("modules")?.Elements("module").FirstOrDefault(e => (string)e.Attribute("id") == module.ModuleId);
                if (values == null) continue;
                var settings = module.ModuleSettings;
                foreach (var value in values.Elements("setting"))
                {
                    // The indexer returns null for a name the module no longer defines, so stale
                    // entries in an old profile are ignored.
                    var property = settings.Properties[(string)value.Attribute("name")];
                    if (property == null) continue;
                    // SettingsPropertyValue turns the stored string back into a typed value using
                    // the property's type and serialization.
                    settings[property.Name] = new SettingsPropertyValue(property) { SerializedValue = value.Value }.PropertyValue;
                }
                // Each module's store is saved as soon as it is done, so a failure in a later
                // module leaves earlier modules already changed.
                settings.Save();
            }
            // The current-profile setting changes only after all modules have been written.
            SetCurrent(name);
            foreach (var module in modules) module.ProfileChangedCallback(name);
        }

        /// <summary>
        /// The profile takes the current values of what it keeps.
        /// </summary>
        public void Update(string name)
        {
            // Reuses the kinds recorded in the file, so Update keeps the same coverage; a missing
            // file throws FileNotFoundException from Load.
            var types = ProfileInfo(name).Types;
            Write(name, types, modules.ToDictionary(m => m.ModuleId, m => Read(m, types)));
            foreach (var module in modules) module.ProfileUpdatedCallback(name);
        }

        public void ResetCurrentProfile() => SetCurrent(string.Empty);

        public IProfileInfo ProfileInfo(string name)
        {
            var root = Load(name);
            // The attribute holds comma-separated enum names; empty entries are skipped, and an
            // unknown name makes Enum.Parse throw ArgumentException.
            var types = ((string)root.Attribute("types") ?? string.Empty)
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(t => (SettingsType)Enum.Parse(typeof(SettingsType), t)).ToArray();
            return new Info(name, types, File.GetLastWriteTime(FileOf(name)));
        }

        public void Rename(string oldName, string newName)
        {
            // Copy throws before anything is deleted when the new name is taken, so a failed
            // rename leaves the old profile intact.
            Copy(oldName, newName);
            File.Delete(FileOf(oldName));
            // The current-profile setting follows the file to its new name.
            if (CurrentProfile == oldName) SetCurrent(newName);
        }

        public void Delete(string name)
        {
            File.Delete(FileOf(name));
            // Deleting the applied profile clears the current name to empty.
            if (CurrentProfile == name) ResetCurrentProfile();
        }

        public void Copy(string src, string dst)
        {
            // Copy never overwrites an existing profile.
            if (File.Exists(FileOf(dst))) throw new IOException($"Profile {dst} exists");
            var root = Load(src);
            root.SetAttributeValue("name", dst);
            root.Save(FileOf(dst));
        }

        private static Dictionary<string, string> Read(ModuleAppSettings module, IEnumerable<SettingsType> types)
        {
            var settings = module.ModuleSettings;
            var values = new Dictionary<string, string>();
            // Distinct reads a name listed under two kinds only once.
            foreach (var name in module.GetConfigSettings(types).Distinct())
            {
                var current = settings[name];
                var value = new SettingsPropertyValue(settings.Properties[name]) { PropertyValue = current };
                // Only string serializations are kept; a property whose serialized value is binary
                // or null is left out of the profile.
                if (value.SerializedValue is string serialized) values[name] = serialized;
            }
            return values;
        }

        private static void Write(string name, SettingsType[] types, Dictionary<string, Dictionary<string, string>> values)
        {
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(Folder);
            // Save overwrites any existing file of that name.
            new XElement("profile",
                new XAttribute("name", name),
                new XAttribute("types", string.Join(",", types)),
                new XElement("modules", values.Select(m => new XElement("module", new XAttribute("id", m.Key),
                    m.Value.Select(v => new XElement("setting", new XAttribute("name", v.Key), v.Value))))))
                .Save(FileOf(name));
        }

        private static XElement Load(string name)
        {
            // Apply, Update, ProfileInfo and Copy all report a missing profile with this
            // exception, which carries the file path.
            if (!File.Exists(FileOf(name))) throw new FileNotFoundException($"No profile {name}", FileOf(name));
            return XElement.Load(FileOf(name));
        }

        private void SetCurrent(string name)
        {
            // Saved at once so the choice survives a restart; an empty string means no profile is
            // applied.
            Settings.Default.Profile = name;
            Settings.Default.Save();
            foreach (var module in modules) module.LatestProfileModifiedCallback();
        }

        private class Info : IProfileInfo
        {
            public Info(string name, SettingsType[] types, DateTime modified)
            {
                Name = name;
                Types = types;
                Modified = modified;
            }

            public string Name { get; }
            public SettingsType[] Types { get; }
            public DateTime Modified { get; }
        }
    }
}
