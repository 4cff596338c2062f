namespace Mars.inPhoto.Core.UI
{
    /// <summary>
    /// Shows and selects the source of an auto-capture run in the window, so that the run
    /// processes it.
    /// </summary>
    public interface IAutoCaptureSource
    {
        void Select(string source);
    }
}
