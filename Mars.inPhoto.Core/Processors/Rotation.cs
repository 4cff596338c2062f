/*
 * Quarter-turn rotations numbered 0 to 3, with aliases; Max equals Rotate270, the highest value.
 */
namespace Mars.inPhoto.Core.Processors
{
    public enum Rotation
    {
        None = 0,
        Rotation0 = None,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        Max = Rotate270,
        Rotation90 = Rotate90,
        Rotation180 = Rotate180,
        Rotation270 = Rotate270
    }

    /// <summary>
    /// Which way a rotation step turns, or None.
    /// </summary>
    internal enum RotationDirection
    {
        None,
        Left,
        Right
    }
}
