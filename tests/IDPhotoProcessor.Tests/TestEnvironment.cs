using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDPhotoProcessor.Tests
{
    /// <summary>
    /// Settings and logs of the tests go to a folder of their own; temporary folders for files.
    /// </summary>
    public static class TestEnvironment
    {
        static TestEnvironment()
        {
            Environment.SetEnvironmentVariable("INPHOTO_DATA_DIR", NewFolder());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        }

        public static void Init()
        {
        }

        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "idpp-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public static string NewFile(string folder, string name, int width = 8, int height = 6)
        {
            var path = Path.Combine(folder, name);
            using (var bitmap = new System.Drawing.Bitmap(width, height))
            {
                var format = name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png;
                bitmap.Save(path, format);
            }
            return path;
        }
    }
}
