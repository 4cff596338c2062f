namespace Mars.inPhoto.Core.Processors
{
    using System.Drawing;

    /// <summary>
    /// Turns images by quarter turns, clockwise.
    /// </summary>
    public class Rotator
    {
        /// <summary>
        /// Turns the image itself, which keeps its file format, and gives it back.
        /// </summary>
        public Bitmap Rotate(Bitmap bitmap, Rotation rotation)
        {
            RotateFlipType flip;
            switch (rotation)
            {
                case Rotation.Rotation90:
                    flip = RotateFlipType.Rotate90FlipNone;
                    break;
                case Rotation.Rotation180:
                    flip = RotateFlipType.Rotate180FlipNone;
                    break;
                case Rotation.Rotation270:
                    flip = RotateFlipType.Rotate270FlipNone;
                    break;
                default:
                    return bitmap;
            }
            bitmap.RotateFlip(flip);
            return bitmap;
        }
    }
}
