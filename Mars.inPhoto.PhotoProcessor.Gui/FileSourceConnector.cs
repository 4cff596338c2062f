/*
 * Connects a file source interactively by pointing the injected browser at the stored Settings
 * path; reconnecting does nothing.
 */
using Mars.inPhoto.Core;
using Mars.inPhoto.PhotoProcessor.Properties;
using System;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    class FileSourceConnector : IImageSourceConnector
    {
        public Lazy<IFileBrowserProvider> Provider { get; set; }

        public void Connect()
        {
            // Provider is lazy, so the browser is first created here when Connect runs.
            Provider.Value.Browser.Navigate(Settings.Default.Path);
        }
        public void Reconnect() { }
    }
}
