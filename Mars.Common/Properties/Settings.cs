namespace Mars.Common.Properties {
    
    
    [global::System.Configuration.SettingsProvider(typeof(global::Mars.Common.Properties.CommonSettingsProvider))]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized makes the shared instance safe to read and write from several threads;
        /// values go through CommonSettingsProvider.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Weekly is used when Common.config has no UpdatePeriod entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Weekly")]
        public global::Mars.Common.Updates.UpdatePeriod UpdatePeriod {
            get {
                return ((global::Mars.Common.Updates.UpdatePeriod)(this["UpdatePeriod"]));
            }
            set {
                this["UpdatePeriod"] = value;
            }
        }
    }

    /// <summary>
    /// Keeps the shared settings in "Common.config".
    /// </summary>
    public class CommonSettingsProvider : global::Mars.Common.Profiles.CoreSettingsProvider {
        public CommonSettingsProvider() : base("Common") {
        }
    }
}
