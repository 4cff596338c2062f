/*
 * Captures an image file's property items (EXIF tags) and raw format, then writes those tags back
 * into a file after it has been rewritten. LoadTags must run first, because it also records the
 * path that the parameterless RestoreTags uses as its target.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.Common.Logging;

namespace ImageProcessorModule
{
    public class ExifTagsContainer
    {
        private string sourceFileName;
        private ImageFormat sourceFormat;
        public PropertyItem[] Tags { get; private set; }

        public void LoadTags(string fileName)
        {
            using (Image image = Image.FromFile(fileName))
            {
                Tags = image.PropertyItems;
                sourceFormat = image.RawFormat;
            }
            sourceFileName = fileName;
        }

        public void RestoreTags()
        {
            RestoreTags(sourceFileName);
        }

        public void RestoreTags(string fileName)
        {
            // With no tags loaded, the target file is left untouched.
            if (Tags == null || Tags.Length == 0)
            {
                return;
            }

            // The image opened by Image.FromFile keeps its file locked until disposed, so it is
            // saved to a temporary file and copied over the target after the using block releases
            // it.
            String tmpFileName = Path.GetTempFileName();
            try
            {
                using (Image image = Image.FromFile(fileName))
                {
                    foreach (PropertyItem tag in Tags)
                    {
                        try
                        {
                            image.SetPropertyItem(tag);
                        }
                        catch (ArgumentException ex)
                        {
                            // A tag the image rejects is logged and skipped, and the remaining
                            // tags are still applied.
                            Log.InfoFormat("Cann't set image property #{0}: {1}", tag.Id, ex.Message);
                        }
                    }
                    // The recorded format is reused only when writing back to the file it was read
                    // from.
                    if (fileName == sourceFileName)
                    {
                        image.Save(tmpFileName, sourceFormat);
                    }
                    else
                    {
                        image.Save(tmpFileName);
                    }
                }
                File.Copy(tmpFileName, fileName, true);
            }
            finally
            {
                // Removed whether or not the rewrite succeeded.
                File.Delete(tmpFileName);
            }
        }
    }

}
