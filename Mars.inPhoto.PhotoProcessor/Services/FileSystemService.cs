/*
 * File operations for the photo processor. Deleting either moves the file to a freedesktop-style
 * trash or removes it, depending on RemoveToRecycle. Moving creates the destination folder first.
 * Batch copy or move into a folder skips any name that already exists. IOException and
 * UnauthorizedAccessException are logged and become false or a skipped item; any other exception
 * reaches the caller.
 */
using System;
using System.IO;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using Mars.inPhoto.PhotoProcessor.Properties;

namespace Mars.inPhoto.PhotoProcessor.Services {
    /// <summary>
    /// The file operations of the photo processor: removed files go to the trash when the
    /// settings say so.
    /// </summary>
    public interface IFileSystemService : Core.IFileSystemService {
    }

    public class FileSystemService : IFileSystemService {
        public bool DeleteFile(string path) {
            try {
                // Read on each call, so a change to the setting affects the next delete without a
                // restart.
                if (Settings.Default.RemoveToRecycle) {
                    MoveToTrash(path);
                } else {
                    File.Delete(path);
                }
                // True only when the trash move or delete finished without an I/O or access error.
                return true;
            } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                Log.ErrorFormat("Can not delete {0}: {1}", path, e.Message);
                return false;
            }
        }

        public bool MoveFile(string source, string destination) {
            try {
                var folder = Path.GetDirectoryName(destination);
                // CreateDirectory does nothing for an existing folder. An empty folder means the
                // destination is a bare name relative to the current directory.
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                // File.Move does not overwrite, so an existing destination throws IOException and
                // the method returns false.
                File.Move(source, destination);
                return true;
            } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                Log.ErrorFormat("Can not move {0} to {1}: {2}", source, destination, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies or moves files and folders into the target folder; an existing name is kept
        /// and the item is skipped.
        /// </summary>
        public void DoFileOperation(string[] files, string target, FileOperation operation) {
            foreach (var file in files) {
                // Trimming the separator makes a folder given as "/photos/trip/" give the name
                // "trip" rather than an empty one, so it lands at target/trip.
                var destination = Path.Combine(target, Path.GetFileName(file.TrimEnd(Path.DirectorySeparatorChar)));
                // Nothing is overwritten: the item is skipped when the target is its own folder or
                // when a file or folder of that name exists.
                if (destination == file || File.Exists(destination) || Directory.Exists(destination)) {
                    Log.WarnFormat("Skipped {0}: {1} exists", file, destination);
                    continue;
                }
                try {
                    if (Directory.Exists(file)) {
                        if (operation == FileOperation.Move) Directory.Move(file, destination);
                        else CopyDirectory(file, destination);
                    } else if (operation == FileOperation.Move) {
                        File.Move(file, destination);
                    } else {
                        File.Copy(file, destination);
                    }
                } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                    // One failed item is logged and the loop goes on with the next. A copy that
                    // fails halfway keeps what was already copied.
                    Log.ErrorFormat("{0} of {1} failed: {2}", operation, file, e.Message);
                }
            }
        }

        /// <summary>
        /// Copies the files first, then each subfolder recursively. File.Copy does not overwrite,
        /// so a clash throws back to DoFileOperation.
        /// </summary>
        private static void CopyDirectory(string source, string destination) {
            Directory.CreateDirectory(destination);
            foreach (var file in Directory.GetFiles(source)) {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)));
            }
            foreach (var folder in Directory.GetDirectories(source)) {
                CopyDirectory(folder, Path.Combine(destination, Path.GetFileName(folder)));
            }
        }

        /// <summary>
        /// The user's trash as the freedesktop.org rules lay it out: the file under files/, and
        /// where it came from and when under info/.
        /// </summary>
        private static void MoveToTrash(string path) {
            // Uses XDG_DATA_HOME when it is set and not empty; otherwise uses .local/share under
            // the Personal folder.
            var dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            if (string.IsNullOrEmpty(dataHome)) {
                dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".local", "share");
            }
            var trash = Path.Combine(dataHome, "Trash");
            Directory.CreateDirectory(Path.Combine(trash, "files"));
            Directory.CreateDirectory(Path.Combine(trash, "info"));
            var name = Path.GetFileName(path);
            var trashName = name;
            // Name clashes in files/ get a counter before the extension: photo.jpg becomes
            // photo.1.jpg, then photo.2.jpg, until a free name is found.
            for (var i = 1; File.Exists(Path.Combine(trash, "files", trashName)); i++) {
                trashName = Path.GetFileNameWithoutExtension(name) + "." + i + Path.GetExtension(name);
            }
            // The info file takes the trash name plus .trashinfo, which pairs it with its file. It
            // holds the escaped full original path and the local time with no time zone.
            File.WriteAllText(Path.Combine(trash, "info", trashName + ".trashinfo"),
                "[Trash Info]\nPath=" + Uri.EscapeUriString(Path.GetFullPath(path)) + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
            File.Move(path, Path.Combine(trash, "files", trashName));
        }
    }
}
