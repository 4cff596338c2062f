namespace Mars.inPhoto.PhotoProcessor.Gui
{
    /// <summary>
    /// The browser of the photos to process.
    /// </summary>
    public interface IFileBrowser
    {
        void Navigate(string path);
    }

    public interface IFileBrowserProvider
    {
        IFileBrowser? Browser { get; }
    }
}
