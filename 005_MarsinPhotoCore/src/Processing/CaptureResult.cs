namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// CloseApp asks the application to quit after capture.
    /// </summary>
    public enum CaptureResult
    {
        Success, 
        Fail, 
        CloseApp
    }
}
