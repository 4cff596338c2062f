/*
 * Connects the image source to files or directories named on the command line, without asking the
 * user. The constructor builds the source argument from the given string, with the stored Settings
 * path as its default. Connect turns each entry into a file-system path and checks that every one
 * exists. Only then does it pass the paths, with the file mask, to the application controller. The
 * three service properties are filled by injection after construction and must be set before
 * Connect runs.
 */
using GongSolutions.Shell;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Cli;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor.Properties;
using Mars.inPhoto.PhotoProcessor.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Mars.inPhoto.PhotoProcessor.Gui
{
    class AutoCaptureFileSourceConnector : IImageSourceConnector
    {
        private readonly FileSystemArgument source;
        private readonly string mask;

        public IMessagingService MessagingService { get; set; }
        public IApplicationStateManager Application { get; set; }
        public IApplicationController ApplicationController { get; set; }


        public AutoCaptureFileSourceConnector(string source, string mask)
        {
            this.source = FileSystemArgument.FromPathDefault(source, Settings.Default.Path);
            this.mask = mask;
        }

        public void Connect()
        {
            string[] sources = GetFileSystemPaths().ToArray();
            // All stops at the first missing entry, so only that entry is reported and exit is
            // requested. Connect then returns without connecting anything.
            if (!ValidateSources(sources)) return;

            var info = FileSourceInfo.FromEntries(sources, mask);
            ApplicationController.ConnectCamera(info);
        }

        private IEnumerable<string> GetFileSystemPaths()
        {
            return source.Entries.Select(GetFileSystemPath);
        }

        private bool ValidateSources(IEnumerable<string> sources)
        {
            return sources.All(ValidateEntry);
        }

        private bool ValidateEntry(string fileSystemPath)
        {
            if (!File.Exists(fileSystemPath) && !Directory.Exists(fileSystemPath))
            {
                SourceNotFoundError(fileSystemPath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing; Connect makes the only connection.
        /// </summary>
        public void Reconnect() { }

        private void SourceNotFoundError(string path)
        {
            string message = $"File/directory not found: {path}";
            Common.Logging.Log.Error(message);
            MessagingService.Error(message);
            // Exit is requested only after the error has been logged and sent to the messaging
            // service.
            Application.Exit();
        }

        private static string GetFileSystemPath(string path)
        {
            try
            {
                ShellItem shellItem = new ShellItem(path);
                // A shell item that is not backed by the file system gives back the original
                // string. ValidateEntry then checks that string as an ordinary path.
                return shellItem.IsFileSystem ? shellItem.FileSystemPath : path;
            }
            catch (UriFormatException)
            {
                // A string the shell cannot parse or find is passed through unchanged, and the
                // existence check reports it instead.
                return path;
            }
            catch (FileNotFoundException)
            {
                return path;
            }
        }
    }
}
