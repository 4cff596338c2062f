namespace ImageProcessorModule
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The crop dialog.
    /// </summary>
    public class ImageProcessorForm : Form
    {
        public ImageProcessorForm(ImageProcessor processor)
        {
            throw new NotImplementedException("L1: the crop dialog");
        }

        public bool SkipButtonEnabled { get; set; }

        public event EventHandler<ImageProcessorEventArgs> SetAsDefaultPressed = (s, e) => { };

        public static void ResetStartPosition()
        {
            throw new NotImplementedException("L1: the crop dialog");
        }
    }
}
