/*
 * User-scoped settings of the photo processor, loaded and saved through
 * PhotoProcessorSettingsProvider and shared through one instance. Each property reads and writes
 * the base indexer under its own name and casts the value to its declared type. Other code reads
 * them at the moment of use: SelectedFiles reads ProcessSubfolders and FileSystemService reads
 * RemoveToRecycle, so a change applies to the next call that reads it.
 */
namespace Mars.inPhoto.PhotoProcessor.Properties {
    
    
    [global::System.Configuration.SettingsProvider(typeof(global::Mars.inPhoto.PhotoProcessor.PhotoProcessorSettingsProvider))]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// locked. The instance is made once, when the type is first used, and Default returns that
        /// same object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The default is kept as this literal string; nothing in this property turns it into a
        /// real folder path.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("shell:///Personal")]
        public string Path {
            get {
                // The indexer key must match the property name exactly. The cast throws if the
                // stored value is not a string.
                return ((string)(this["Path"]));
            }
            set {
                this["Path"] = value;
            }
        }
        
        /// <summary>
        /// Empty by default, so a reader must handle an empty destination.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Destination {
            get {
                return ((string)(this["Destination"]));
            }
            set {
                this["Destination"] = value;
            }
        }
        
        /// <summary>
        /// Stored as an int, not as an enum. Read as OverwriteFile, the default 0 is Ask, 1 is
        /// Replace and 2 is Skip.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Overwrite {
            get {
                return ((int)(this["Overwrite"]));
            }
            set {
                this["Overwrite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Remove {
            get {
                return ((bool)(this["Remove"]));
            }
            set {
                this["Remove"] = value;
            }
        }
        
        /// <summary>
        /// Checked on every FileSystemService.DeleteFile call: true sends the file to the
        /// freedesktop trash, false deletes it outright.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RemoveToRecycle {
            get {
                return ((bool)(this["RemoveToRecycle"]));
            }
            set {
                this["RemoveToRecycle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PlaceInSource {
            get {
                return ((bool)(this["PlaceInSource"]));
            }
            set {
                this["PlaceInSource"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MoveUnprocessed {
            get {
                return ((bool)(this["MoveUnprocessed"]));
            }
            set {
                this["MoveUnprocessed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DestinationUnprocessed {
            get {
                return ((string)(this["DestinationUnprocessed"]));
            }
            set {
                this["DestinationUnprocessed"] = value;
            }
        }
        
        /// <summary>
        /// A plain int with default 0; this class puts no range on it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DestinationFormat {
            get {
                return ((int)(this["DestinationFormat"]));
            }
            set {
                this["DestinationFormat"] = value;
            }
        }
        
        /// <summary>
        /// Used by the SelectedFiles.Collect overloads that take no recursive flag. True searches
        /// folders with AllDirectories, false only their top level.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProcessSubfolders {
            get {
                return ((bool)(this["ProcessSubfolders"]));
            }
            set {
                this["ProcessSubfolders"] = value;
            }
        }
        
        /// <summary>
        /// Unlike the others, it has no default value attribute. It is serialized as XML, since a
        /// string array has no single-string form.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        public string[] ExtensionsFilter {
            get {
                return ((string[])(this["ExtensionsFilter"]));
            }
            set {
                this["ExtensionsFilter"] = value;
            }
        }
        
        /// <summary>
        /// The default is parsed by enum name. UseTag and UseExifTag share the value 0, so either
        /// name gives the same setting.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UseTag")]
        public global::Mars.inPhoto.PhotoProcessor.Parameters.Orientation Orientation {
            get {
                return ((global::Mars.inPhoto.PhotoProcessor.Parameters.Orientation)(this["Orientation"]));
            }
            set {
                this["Orientation"] = value;
            }
        }
    }
}
