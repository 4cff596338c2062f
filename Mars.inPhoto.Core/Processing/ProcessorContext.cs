namespace Mars.inPhoto.Core.Processing
{
    using System.Drawing;

    /// <summary>
    /// What a capture hands to its destination: the image, and an optional second result image.
    /// </summary>
    public class ProcessorContext
    {
        public Bitmap Preview { get; set; }
        public Bitmap Extra { get; set; }
    }
}
