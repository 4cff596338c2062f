namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Defines a class that provides a filename for an image.
    /// </summary>
    public interface IFileNameProvider
    {
        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <param name="fullFileName">Full name of the file.</param>
        /// <returns><c>true</c> if a sufficient file name is found, otherwise <c>false</c>.</returns>
        bool GetFileName(out string fullFileName);
    }
}
