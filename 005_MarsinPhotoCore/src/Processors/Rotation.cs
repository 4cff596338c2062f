namespace Mars.inPhoto.Core.Processors
{
    /// <summary>
    /// Quarter turns. Max marks the upper bound for wrapping around.
    /// </summary>
    public enum Rotation
    {
        None = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        Max = Rotate270
    }

    internal enum RotationDirection
    {
        None,
        Left,
        Right
    }
}
