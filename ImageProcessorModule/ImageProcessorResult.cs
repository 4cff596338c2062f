namespace ImageProcessorModule
{
    /// <summary>
    /// How the processor ended with a photo: save it, no face was found, the crop frame does not
    /// fit the photo, or the user skipped or cancelled it in the dialog.
    /// </summary>
    public enum ImageProcessorResult
    {
        Save,
        FaceNotFound,
        FrameNotFit,
        Skip,
        Cancel
    }
}
