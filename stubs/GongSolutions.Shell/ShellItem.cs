// Stand-in for GongSolutions.Shell (not served by any registry here): shell items over
// System.IO, the folder combo box, and the interop members the thumbnail code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GongSolutions.Shell.Interop;

namespace GongSolutions.Shell
{
    public enum ShellIconType
    {
        LargeIcon
    }

    [Flags]
    public enum ShellIconFlags
    {
        Default = 0,
        UseFallbackIcon = 4
    }

    /// <summary>
    /// A file or folder. Paths are file-system paths, "file:///" addresses or "shell:///Name"
    /// for the special folders (Personal, Desktop, MyPictures, ...); the children of a folder are
    /// its folders and files, hidden ones left out.
    /// </summary>
    public class ShellItem : IEnumerable<ShellItem>
    {
        public ShellItem(string path)
        {
            FileSystemPath = Resolve(path);
            if (!File.Exists(FileSystemPath) && !Directory.Exists(FileSystemPath))
            {
                throw new FileNotFoundException("No such file or folder", path);
            }
        }

        private static string Resolve(string path)
        {
            if (path.StartsWith("shell:///", StringComparison.OrdinalIgnoreCase))
            {
                var name = path.Substring("shell:///".Length).Trim('/');
                if (!Enum.TryParse(name, true, out Environment.SpecialFolder folder))
                {
                    throw new FileNotFoundException("No such special folder", path);
                }
                return Environment.GetFolderPath(folder);
            }
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri(path).LocalPath;
            }
            if (path.Contains("://"))
            {
                throw new UriFormatException("Not a shell or file address: " + path);
            }
            return Path.GetFullPath(path);
        }

        public string FileSystemPath { get; }
        public bool IsFileSystem => true;
        public bool IsFolder => Directory.Exists(FileSystemPath);
        public bool IsFileSystemAncestor => IsFolder;
        public string ParsingName => FileSystemPath;

        public string DisplayName
        {
            get
            {
                var name = Path.GetFileName(FileSystemPath.TrimEnd(Path.DirectorySeparatorChar));
                return string.IsNullOrEmpty(name) ? FileSystemPath : name;
            }
        }

        public ShellItem Parent
        {
            get
            {
                var trimmed = FileSystemPath.TrimEnd(Path.DirectorySeparatorChar);
                var parent = trimmed.Length == 0 ? null : Path.GetDirectoryName(trimmed);
                return string.IsNullOrEmpty(parent) ? null : new ShellItem(parent);
            }
        }

        public Icon ShellIcon => IsFolder ? SystemIcons.WinLogo : SystemIcons.Application;

        /// <summary>
        /// There is no item identifier list outside the Windows shell.
        /// </summary>
        public IntPtr Pidl => IntPtr.Zero;

        /// <summary>
        /// The index of the item's kind in the system image list: 0 for folders, 1 for files.
        /// </summary>
        public int GetSystemImageListIndex(ShellIconType type, ShellIconFlags flags) => IsFolder ? 0 : 1;

        public IShellFolder GetIShellFolder() => new ShellFolder();

        public IEnumerator<ShellItem> GetEnumerator()
        {
            if (!IsFolder) return Enumerable.Empty<ShellItem>().GetEnumerator();
            var entries = new DirectoryInfo(FileSystemPath).EnumerateFileSystemInfos()
                .Where(e => !e.Name.StartsWith(".") && (e.Attributes & FileAttributes.Hidden) == 0)
                .OrderBy(e => e.Name, StringComparer.CurrentCultureIgnoreCase);
            return entries.Select(e => new ShellItem(e.FullName)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => new Uri(new Uri("file:///"), FileSystemPath).AbsoluteUri;

        public override bool Equals(object obj) => obj is ShellItem other && other.FileSystemPath == FileSystemPath;

        public override int GetHashCode() => FileSystemPath.GetHashCode();

        /// <summary>
        /// The shell's COM objects can't be reached here: every request reports failure.
        /// </summary>
        private class ShellFolder : IShellFolder
        {
            public int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, Guid riid, uint rgfReserved, out IntPtr ppv)
            {
                ppv = IntPtr.Zero;
                return Shell32.E_NOTIMPL;
            }
        }
    }
}
