namespace Mars.Common.Core
{
    /// <summary>
    /// File operations that report failure instead of throwing.
    /// </summary>
    public interface IFileSystemService
    {
        bool DeleteFile(string path);
        bool MoveFile(string source, string destination);
    }
}
