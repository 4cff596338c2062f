namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    /// <summary>
    /// What the browser shows for an image: its name only, a thumbnail made from it, or a
    /// standard picture.
    /// </summary>
    public enum ThumbnailMode
    {
        TextOnly,
        AutoCreate,
        StandardPicture,
        ThumbnailAndText = AutoCreate
    }
}
