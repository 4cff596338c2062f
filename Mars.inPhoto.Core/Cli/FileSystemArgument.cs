namespace Mars.inPhoto.Core.Cli
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A file-system path given on the command line; several entries are separated by ';'.
    /// </summary>
    public class FileSystemArgument
    {
        public const char Separator = ';';

        public FileSystemArgument(string path)
        {
            Path = path ?? string.Empty;
        }

        public string Path { get; }

        public IEnumerable<string> Entries =>
            Path.Split(Separator).Select(e => e.Trim()).Where(e => e.Length > 0);

        /// <summary>
        /// The given path, or the default where none was given.
        /// </summary>
        public static FileSystemArgument FromPathDefault(string path, string defaultPath) =>
            new FileSystemArgument(string.IsNullOrWhiteSpace(path) ? defaultPath : path);
    }
}
