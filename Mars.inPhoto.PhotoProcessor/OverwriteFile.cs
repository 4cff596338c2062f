namespace Mars.inPhoto.PhotoProcessor {
    /// <summary>
    /// What happens when a result's file exists: ask, replace it, or keep it and skip the result.
    /// </summary>
    public enum OverwriteFile {
        Ask = 0,
        Replace = 1,
        Skip = 2
    }
}
