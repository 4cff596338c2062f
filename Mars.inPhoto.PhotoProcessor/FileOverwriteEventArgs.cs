/*
 * Carries a file name and an overwrite decision that the handler can set.
 */
using System;

namespace Mars.inPhoto.PhotoProcessor {
    public class FileOverwriteEventArgs : EventArgs {
        public string FileName { get; set; }
        public bool ShouldOverwrite { get; set; }
    }
}
