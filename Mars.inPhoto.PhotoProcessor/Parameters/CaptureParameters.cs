using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac.Features.Indexed;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor.Properties;

namespace Mars.inPhoto.PhotoProcessor.Parameters {
    /// <summary>
    /// What a processing command works on: the files and their target, once prepared from the
    /// selection and found valid.
    /// </summary>
    public interface ICaptureParameters {
        string[] Files { get; }
        IFileTarget Target { get; }
        bool IsValid { get; }
        void Prepare(IEnumerable<string> items);
    }

    public abstract class CaptureParameters : ICaptureParameters {
        public string[] Files { get; protected set; } = new string[0];
        public IFileTarget Target { get; protected set; }
        public bool IsValid { get; protected set; }
        public IMessagingService MessagingService { get; set; }

        public abstract void Prepare(IEnumerable<string> items);

        /// <summary>
        /// Starts invalid, for the parameters to decide; nothing to process is an error the user
        /// is told of.
        /// </summary>
        protected virtual void Validate() {
            IsValid = false;
            if (Files.Length == 0) {
                MessagingService.Exclamation(Core.Properties.Resources.CaptureParameters_NothingSelected);
            }
        }
    }

    /// <summary>
    /// Makes the parameters that belong to a destination (registered keyed by its type) and
    /// prepares them from the selection.
    /// </summary>
    [ServiceMeta(RegisterSelf = true)]
    public class CaptureParametersFactory : IService {
        private readonly IIndex<Type, ICaptureParameters> parameters;

        public CaptureParametersFactory(IIndex<Type, ICaptureParameters> parameters) {
            this.parameters = parameters;
        }

        public ICaptureParameters Create(ICaptureDestination destination, IEnumerable<string> files) {
            var result = parameters[destination.GetType()];
            result.Prepare(files);
            return result;
        }
    }

    /// <summary>
    /// Turns selected items into the files to process: files stay, folders give the image files
    /// the extension filter allows, with their subfolders when asked.
    /// </summary>
    public static class SelectedFiles {
        public static string[] Collect(IEnumerable<string> items) => Collect(items, Settings.Default.ProcessSubfolders);

        public static string[] Collect(IEnumerable<string> items, bool recursive) {
            var filter = new FileItemFilter();
            return items.SelectMany(item => Expand(item, "*", recursive, filter)).ToArray();
        }

        /// <summary>
        /// Command-line entries: folders give their files that match the mask.
        /// </summary>
        public static string[] Collect(string[] entries, string mask) {
            var filter = new FileItemFilter();
            var pattern = string.IsNullOrEmpty(mask) ? "*" : mask;
            return entries.SelectMany(item => Expand(item, pattern, Settings.Default.ProcessSubfolders, filter)).ToArray();
        }

        private static IEnumerable<string> Expand(string item, string pattern, bool recursive, FileItemFilter filter) {
            if (!Directory.Exists(item)) {
                return File.Exists(item) ? new[] { item } : new string[0];
            }
            var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            return Directory.GetFiles(item, pattern, option).Where(filter.IsFileAllowed).OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
        }
    }
}
