namespace Mars.inPhoto.Core
{
    /// <summary>
    /// What dropping files on a folder does with them.
    /// </summary>
    public enum FileOperation
    {
        Copy,
        Move
    }

    /// <summary>
    /// File operations of the application: delete, move, and copy or move files into a folder.
    /// </summary>
    [ServiceMeta(Shared = true)]
    public interface IFileSystemService : Common.Core.IFileSystemService, IService
    {
        void DoFileOperation(string[] files, string target, FileOperation operation);
    }
}
