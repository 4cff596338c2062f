namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// CloseApp asks the application to quit after capture.
    /// </summary>
    public enum CaptureResult
    {
        Success, 
        Fail, 
        CloseApp,
        NoFaceFound,
        UnknowError,
        FaceToSmall,
        Failure = Fail
    }

    public static class CaptureResultExtensions
    {
        /// <summary>
        /// Whether a batch goes on after a file with this result: a photo without a usable face
        /// does not stop it, an error or a cancel does.
        /// </summary>
        public static bool IsSuccessful(this CaptureResult result) =>
            result == CaptureResult.Success || result == CaptureResult.NoFaceFound || result == CaptureResult.FaceToSmall;
    }
}
