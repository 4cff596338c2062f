/*
 * Saves each processed file into a fixed directory under the working file's own name.
 */
using System.IO;
using Mars.Common.Tools;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.PhotoProcessor.Targets {
    [ServiceMeta(RegisterSelf = true)]
    public class DirectoryFileTarget : FileSystemFileTarget {
        private readonly string destination;

        public DirectoryFileTarget(string destination)
        {
            this.destination = destination;
        }

        protected override string GetTargetPath(string fileName, string sourceFile)
        {
            // The name comes from the working file, not the source file. For example, "tmp\a.jpg"
            // with destination "out" joins "out" and "a.jpg".
            return IOUtils.CombinePath(destination, Path.GetFileName(fileName));
        }
    }
}
