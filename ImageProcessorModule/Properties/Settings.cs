/*
 * User-scoped settings of the image processor module, read and written by name through the
 * ApplicationSettingsBase indexer and kept by the provider declared on the class. The defaults
 * give the crop turned on, zoom 40, a vertical offset of 5, a 35 to 45 width to height ratio, and
 * a resized result of 413 by 531. The processing services revert them with Reset followed by Save,
 * which brings back the DefaultSettingValue values and stores them.
 */
namespace ImageProcessorModule.Properties {
    
    
    [global::System.Configuration.SettingsProvider(typeof(global::ImageProcessorModule.Properties.ImageProcessorSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One synchronized instance for the whole process, so threads reading and writing through
        /// Default share the same values.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User scope lets each user change and save values; when nothing is stored, the
        /// DefaultSettingValue string is converted to the property's type, here "True" to true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ApplyCropSettings {
            get {
                return ((bool)(this["ApplyCropSettings"]));
            }
            set {
                this["ApplyCropSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        public int Zoom {
            get {
                // The indexer key has to match the property name exactly, and the cast unboxes the
                // stored value, so it has to be of the property's type.
                return ((int)(this["Zoom"]));
            }
            set {
                this["Zoom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int VerticalOffset {
            get {
                return ((int)(this["VerticalOffset"]));
            }
            set {
                this["VerticalOffset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HorizontalOffset {
            get {
                return ((int)(this["HorizontalOffset"]));
            }
            set {
                this["HorizontalOffset"] = value;
            }
        }
        
        /// <summary>
        /// WidthRatio and HeightRatio describe the crop frame's proportions together: 35 to 45 is
        /// the same as 7 to 9; the crop dialog limits each to 1 through 1000.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("35")]
        public int WidthRatio {
            get {
                return ((int)(this["WidthRatio"]));
            }
            set {
                this["WidthRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("45")]
        public int HeightRatio {
            get {
                return ((int)(this["HeightRatio"]));
            }
            set {
                this["HeightRatio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Brightness {
            get {
                return ((int)(this["Brightness"]));
            }
            set {
                this["Brightness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Contrast {
            get {
                return ((int)(this["Contrast"]));
            }
            set {
                this["Contrast"] = value;
            }
        }
        
        /// <summary>
        /// The string "1" is converted to the float 1.0; the crop dialog shows this value as 100.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float Gamma {
            get {
                return ((float)(this["Gamma"]));
            }
            set {
                this["Gamma"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Sharpness {
            get {
                return ((int)(this["Sharpness"]));
            }
            set {
                this["Sharpness"] = value;
            }
        }
        
        /// <summary>
        /// "413, 531" is converted by the Size type converter into a width of 413 and a height of
        /// 531.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("413, 531")]
        public global::System.Drawing.Size ResultSize {
            get {
                return ((global::System.Drawing.Size)(this["ResultSize"]));
            }
            set {
                this["ResultSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ResizingEnabled {
            get {
                return ((bool)(this["ResizingEnabled"]));
            }
            set {
                this["ResizingEnabled"] = value;
            }
        }
    }
    
    /// <summary>
    /// Keeps these settings in "ImageProcessor.config".
    /// </summary>
    public class ImageProcessorSettingsProvider : global::Mars.Common.Profiles.CoreSettingsProvider {
        /// <summary>
        /// Every property of Settings is stored through this provider, since the attribute on the
        /// class names it.
        /// </summary>
        public ImageProcessorSettingsProvider() : base("ImageProcessor") {
        }
    }
}
