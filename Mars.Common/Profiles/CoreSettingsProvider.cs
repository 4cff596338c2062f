using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Mars.Common.Profiles
{
    /// <summary>
    /// Keeps one module's settings in "&lt;module&gt;.config" in the application's data folder, so
    /// values persist between runs and profiles can copy them.
    /// </summary>
    public class CoreSettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        /// <summary>
        /// One static lock for every provider and for Load and Store, so no two settings files are
        /// read or written at once within the process.
        /// </summary>
        private static readonly object sync = new object();
        private readonly string moduleId;

        public CoreSettingsProvider(string moduleId)
        {
            this.moduleId = moduleId;
        }

        public override string ApplicationName { get; set; }

        public override string Name => moduleId;

        /// <summary>
        /// For module "Common" this is Common.config in the data folder.
        /// </summary>
        public string FileName => Path.Combine(AppInfo.DataDirectory, moduleId + ".config");

        public override void Initialize(string name, NameValueCollection config)
        {
            // The module id replaces the given name, so the provider always registers under its
            // module.
            base.Initialize(moduleId, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var stored = Load(FileName);
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                // A property missing from the file gets no serialized value, so its default
                // applies.
                if (stored.TryGetValue(property.Name, out var serialized))
                {
                    value.SerializedValue = serialized;
                }
                // Just loaded, so not a change: a later save writes it only when it is set again.
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            lock (sync)
            {
                // Read again under the lock so entries written since the last load survive this
                // save.
                var stored = Load(FileName);
                // Only changed values are written: the others keep what the file or the default says.
                foreach (SettingsPropertyValue value in collection)
                {
                    if (!value.IsDirty) continue;
                    // A value that doesn't serialize to a string drops its entry, so the default
                    // returns on the next read.
                    if (value.SerializedValue is string serialized) stored[value.Name] = serialized;
                    else stored.Remove(value.Name);
                }
                Store(FileName, stored);
            }
        }

        /// <summary>
        /// No earlier version is read; the property comes back unset.
        /// </summary>
        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property) =>
            new SettingsPropertyValue(property);

        public void Reset(SettingsContext context)
        {
            lock (sync)
            {
                // Removes every stored value; File.Delete does nothing when the file is already
                // gone.
                File.Delete(FileName);
            }
        }

        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
        }

        /// <summary>
        /// The serialized values kept in a settings file, by property name.
        /// </summary>
        public static Dictionary<string, string> Load(string fileName)
        {
            lock (sync)
            {
                if (!File.Exists(fileName)) return new Dictionary<string, string>();
                // Two settings with the same name, or one without a name, make ToDictionary throw.
                return XDocument.Load(fileName).Root.Elements("setting")
                                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            }
        }

        public static void Store(string fileName, Dictionary<string, string> values)
        {
            lock (sync)
            {
                // Creates the data folder on the first save.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                new XDocument(new XElement("settings",
                        values.Select(v => new XElement("setting", new XAttribute("name", v.Key), v.Value))))
                    .Save(fileName);
            }
        }
    }
}
