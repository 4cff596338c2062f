/*
 * Typed accessors over the resource table named "Mars.inPhoto.Core.Properties.Resources" in this
 * assembly, holding the texts and images of the shared menus, the options dialog and the profile
 * commands. Every property looks its key up again each time it is read, using the Culture
 * property, so a change of Culture affects every later read. Text already placed in a control
 * keeps the value it had when it was read. The string properties go through GetString and the
 * image properties through GetObject, with the result cast to Bitmap.
 */
namespace Mars.inPhoto.Core.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Texts and pictures of the shared user interface.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Created once and shared; it finds keys under this base name in this assembly and in
        /// satellite assemblies for other cultures.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("Mars.inPhoto.Core.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// When null, ResourceManager uses the current UI culture of the thread.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null for a key the table does not contain, so a missing text shows as
        /// empty instead of throwing.
        /// </summary>
        public static string Main_MenuFile => ResourceManager.GetString("Main_MenuFile", Culture);
        public static string Main_MenuOptions => ResourceManager.GetString("Main_MenuOptions", Culture);
        public static string Main_MenuProcessingSettings => ResourceManager.GetString("Main_MenuProcessingSettings", Culture);
        public static string Main_MenuExit => ResourceManager.GetString("Main_MenuExit", Culture);
        public static string Main_MenuAdmin => ResourceManager.GetString("Main_MenuAdmin", Culture);
        public static string Main_BlockParameters => ResourceManager.GetString("Main_BlockParameters", Culture);
        public static string Main_BlockOnExit => ResourceManager.GetString("Main_BlockOnExit", Culture);
        public static string Main_Password => ResourceManager.GetString("Main_Password", Culture);
        public static string Main_MenuNewProfile => ResourceManager.GetString("Main_MenuNewProfile", Culture);
        public static string Main_MenuUpdateProfile => ResourceManager.GetString("Main_MenuUpdateProfile", Culture);
        public static string ProfileManager => ResourceManager.GetString("ProfileManager", Culture);
        public static string Main_Help => ResourceManager.GetString("Main_Help", Culture);
        public static string Main_SendErrorReport => ResourceManager.GetString("Main_SendErrorReport", Culture);
        public static string Main_CheckForUpdates => ResourceManager.GetString("Main_CheckForUpdates", Culture);
        public static string Main_About => ResourceManager.GetString("Main_About", Culture);
        public static string Main_ProcessingSettings => ResourceManager.GetString("Main_ProcessingSettings", Culture);
        public static string Main_Profile => ResourceManager.GetString("Main_Profile", Culture);
        public static string Main_Close => ResourceManager.GetString("Main_Close", Culture);
        public static string DestFormats_As_is => ResourceManager.GetString("DestFormats_As_is", Culture);
        public static string ClipboardCaptureDestination_PasteOriginalImage => ResourceManager.GetString("ClipboardCaptureDestination_PasteOriginalImage", Culture);
        /// <summary>
        /// The title, Reset, Cancel and OK texts are read each time OptionsService builds its form.
        /// </summary>
        public static string Options_Title => ResourceManager.GetString("Options_Title", Culture);
        public static string CaptureParameters_NothingSelected => ResourceManager.GetString("CaptureParameters_NothingSelected", Culture);
        public static string Options_Reset => ResourceManager.GetString("Options_Reset", Culture);
        public static string Options_Cancel => ResourceManager.GetString("Options_Cancel", Culture);
        public static string Options_OK => ResourceManager.GetString("Options_OK", Culture);
        /// <summary>
        /// A missing key gives null; a resource under this key that is not a Bitmap makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public static Bitmap AdminPasswordImage => (Bitmap)ResourceManager.GetObject("AdminPasswordImage", Culture);
        public static Bitmap HelpImage => (Bitmap)ResourceManager.GetObject("HelpImage", Culture);
    }
}
