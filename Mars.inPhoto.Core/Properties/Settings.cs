/*
 * Holds the core module's per-user options as typed properties over ApplicationSettingsBase, whose
 * values come from the DefaultSettingValue strings until a saved value exists. The
 * SettingsProvider attribute sends the loading and saving of every property to
 * CoreModuleSettingsProvider, which passes "Core" to its base provider. Services read and write
 * through the shared Default instance and call Save to keep a change; a value set without Save
 * lasts only for this run. The authorization, external tool and updater services each save their
 * own properties this way, so one Save writes whatever any of them has set.
 */
namespace Mars.inPhoto.Core.Properties {
    
    
    [global::System.Configuration.SettingsProvider(typeof(global::Mars.inPhoto.Core.Properties.CoreModuleSettingsProvider))]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once by the static initializer and wrapped by Synchronized, so reads and writes of
        /// its properties are locked and may come from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Every caller of Default gets this same object, so a value set by one service is seen by
        /// the others and is written by whichever of them calls Save next.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so the value can be changed at run time and is kept per user; the "False"
        /// default is converted to bool when no saved value exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HideToTray {
            get {
                // The indexer key has to equal the property name, since the settings system names
                // each setting after its property; the cast unboxes the stored object and throws
                // if it holds another type.
                return ((bool)(this["HideToTray"]));
            }
            set {
                // Setting through the indexer raises the base class's SettingChanging and
                // PropertyChanged events but writes nothing to disk; only Save does that.
                this["HideToTray"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CloseOnCapture {
            get {
                return ((bool)(this["CloseOnCapture"]));
            }
            set {
                this["CloseOnCapture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProfileButton {
            get {
                return ((bool)(this["ShowProfileButton"]));
            }
            set {
                this["ShowProfileButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCloseButton {
            get {
                return ((bool)(this["ShowCloseButton"]));
            }
            set {
                this["ShowCloseButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TouchscreenInterface {
            get {
                return ((bool)(this["TouchscreenInterface"]));
            }
            set {
                this["TouchscreenInterface"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCaptureToTwainButton {
            get {
                return ((bool)(this["ShowCaptureToTwainButton"]));
            }
            set {
                this["ShowCaptureToTwainButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCaptureToFileButton {
            get {
                return ((bool)(this["ShowCaptureToFileButton"]));
            }
            set {
                this["ShowCaptureToFileButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCaptureToClipboardButton {
            get {
                return ((bool)(this["ShowCaptureToClipboardButton"]));
            }
            set {
                this["ShowCaptureToClipboardButton"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseWindows10Theme {
            get {
                return ((bool)(this["UseWindows10Theme"]));
            }
            set {
                this["UseWindows10Theme"] = value;
            }
        }
        
        /// <summary>
        /// No range is checked here: any int, negative ones too, is stored as given, so readers
        /// must bound it themselves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ImageCompression {
            get {
                return ((int)(this["ImageCompression"]));
            }
            set {
                this["ImageCompression"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LimitImageSize {
            get {
                return ((bool)(this["LimitImageSize"]));
            }
            set {
                this["LimitImageSize"] = value;
            }
        }
        
        /// <summary>
        /// Kept apart from LimitImageSize: this value is stored and saved even while that flag is
        /// false, and like the other ints it is not bounded here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int ImageSizeLimit {
            get {
                return ((int)(this["ImageSizeLimit"]));
            }
            set {
                this["ImageSizeLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SetImageResolution {
            get {
                return ((bool)(this["SetImageResolution"]));
            }
            set {
                this["SetImageResolution"] = value;
            }
        }
        
        /// <summary>
        /// Paired with SetImageResolution the same way, set and saved independently of that flag.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int ImageResolution {
            get {
                return ((int)(this["ImageResolution"]));
            }
            set {
                this["ImageResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableImageProcessing {
            get {
                return ((bool)(this["EnableImageProcessing"]));
            }
            set {
                this["EnableImageProcessing"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableFaceDetection {
            get {
                return ((bool)(this["EnableFaceDetection"]));
            }
            set {
                this["EnableFaceDetection"] = value;
            }
        }
        
        /// <summary>
        /// Stored as a plain int; nothing here limits it to the values its readers understand.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int ProcessingWindowMode {
            get {
                return ((int)(this["ProcessingWindowMode"]));
            }
            set {
                this["ProcessingWindowMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ID")]
        public string ImageProcessingType {
            get {
                return ((string)(this["ImageProcessingType"]));
            }
            set {
                this["ImageProcessingType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SaveResultImage {
            get {
                return ((bool)(this["SaveResultImage"]));
            }
            set {
                this["SaveResultImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OverwriteExistingImage {
            get {
                return ((bool)(this["OverwriteExistingImage"]));
            }
            set {
                this["OverwriteExistingImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Profile {
            get {
                return ((string)(this["Profile"]));
            }
            set {
                this["Profile"] = value;
            }
        }
        
        /// <summary>
        /// AuthorizationService asks for no password while this is empty, and otherwise stores here
        /// the lowercase hex SHA-256 hash of the password, 64 characters, comparing the hash of
        /// what is typed against it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AdminPassword {
            get {
                return ((string)(this["AdminPassword"]));
            }
            set {
                this["AdminPassword"] = value;
            }
        }
        
        /// <summary>
        /// AuthorizationService copies this into its BehaviorSubject when it is constructed and
        /// afterwards sets both together, so a change made directly here after that is not seen by
        /// its subscribers.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LockedMode {
            get {
                return ((bool)(this["LockedMode"]));
            }
            set {
                this["LockedMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LockOnExit {
            get {
                return ((bool)(this["LockOnExit"]));
            }
            set {
                this["LockOnExit"] = value;
            }
        }
        
        /// <summary>
        /// Has no default value, so it reads null until a list has been saved; ExternalToolsService
        /// turns null into an empty array. It is stored as XML, which relies on ExternalTool
        /// keeping a public parameterless constructor and public read-write properties.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::Mars.inPhoto.Core.Services.ExternalTool[] ExternalTools {
            get {
                return ((global::Mars.inPhoto.Core.Services.ExternalTool[])(this["ExternalTools"]));
            }
            set {
                this["ExternalTools"] = value;
            }
        }
        
        /// <summary>
        /// UpdaterService downloads the text at this address, trims it and parses it as a Version;
        /// a network, format or argument error is logged and shown to the user only for a manual
        /// check.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8431/idphotoprocessor/latest")]
        public string UpdateUrl {
            get {
                return ((string)(this["UpdateUrl"]));
            }
            set {
                this["UpdateUrl"] = value;
            }
        }
        
        /// <summary>
        /// Written by UpdaterService in round-trip "o" format with the invariant culture after each
        /// successful check. While it is empty or unparsable, IsDue reports the check as due; with
        /// a Weekly period, a last check six days ago is not due and one seven days ago is.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUpdateCheck {
            get {
                return ((string)(this["LastUpdateCheck"]));
            }
            set {
                this["LastUpdateCheck"] = value;
            }
        }
    }
    
    /// <summary>
    /// Keeps these settings in "Core.config".
    /// </summary>
    public class CoreModuleSettingsProvider : global::Mars.Common.Profiles.CoreSettingsProvider {
        /// <summary>
        /// The settings system creates this provider from the attribute's type, so the constructor
        /// must stay parameterless.
        /// </summary>
        public CoreModuleSettingsProvider() : base("Core") {
        }
    }
}
