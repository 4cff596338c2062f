namespace ImageProcessorModule
{
    using System;
    using System.Drawing;
    using Mars.Common.Processing;

    /// <summary>
    /// ID photos: the face is found and the photo cropped around it.
    /// </summary>
    public class IDImageProcessing : IImageProcessorService
    {
        public string Name => "ID";

        public Mars.Common.Processing.ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode) =>
            throw new NotImplementedException("G6: processing a photo");

        public void ResetSettings() => throw new NotImplementedException("G12: processing settings");

        public override string ToString() => "ID photo";
    }

    /// <summary>
    /// Photos of objects: no face is looked for.
    /// </summary>
    public class ObjectImageProcessing : IImageProcessorService
    {
        public string Name => "Object";

        public Mars.Common.Processing.ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode) =>
            throw new NotImplementedException("G6: processing a photo");

        public void ResetSettings() => throw new NotImplementedException("G12: processing settings");

        public override string ToString() => "Object photo";
    }
}
