/*
 * Hands out a single image browser that is created on the first read of Browser and reused on
 * every later read.
 */
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using System;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    public class ConsoleFileBrowserProvider : IFileBrowserProvider
    {
        public IFileBrowser Browser
        {
            get { return browser.Value; }
        }

        readonly Lazy<IFileBrowser> browser = new Lazy<IFileBrowser>(() => new ImageBrowser());
    }
}
