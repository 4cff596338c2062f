namespace Mars.inPhoto.PhotoProcessor.Parameters {
    /// <summary>
    /// How a photo is turned before processing. The second set of names is the preprocessor's:
    /// Rotate90 turns clockwise (to the right), Rotate270 to the left.
    /// </summary>
    public enum Orientation {
        UseTag = 0,
        Rotate90Left = 1,
        Rotate90Right = 2,
        Rotate180 = 3,
        DontRotate = 4,

        UseExifTag = UseTag,
        Rotate90 = Rotate90Right,
        Rotate270 = Rotate90Left,
        Default = DontRotate
    }
}
