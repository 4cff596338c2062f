namespace Mars.inPhoto.Core.CommandLine
{
    /// <summary>
    /// The switches the program takes: /process, /source="...", /mask=..., /profile=...,
    /// /disablethumbnails, /shutdown, /twain.
    /// </summary>
    public class CommandLineParameters
    {
        /// <summary>
        /// Process the source at once (auto-capture) and exit.
        /// </summary>
        public bool Process { get; set; }
        public string Source { get; set; }
        public string Mask { get; set; }
        public string Profile { get; set; }
        public bool DisableThumbnails { get; set; }

        /// <summary>
        /// Sent to a running copy to close it.
        /// </summary>
        public bool Shutdown { get; set; }

        /// <summary>
        /// Started by the TWAIN bridge: processed images go to it.
        /// </summary>
        public bool Twain { get; set; }
    }
}
