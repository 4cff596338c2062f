/*
 * Drives ImageProcessor on the sample portrait and on generated bitmaps: face finding and its
 * fallback square, the crop frame built from face, zoom, ratio and offsets, the grey-level tables
 * for gamma, contrast and brightness, and the rewrite of a file in place. ModuleSettings are reset
 * before each test, and a CoreSettings change is undone in finally, because both are shared
 * objects that later tests read. InstantProcessImage overwrites the file it is given, so tests
 * copy the portrait into a new folder first; ConsoleTests uses the same portrait as its source
 * photos.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ImageProcessorModule;
using ImageProcessorMode = Mars.Common.Processing.ImageProcessorMode;
using Xunit;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using ModuleSettings = ImageProcessorModule.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class ImageProcessorTests
    {
        public static string Portrait => Path.Combine(Path.GetDirectoryName(typeof(ImageProcessorTests).Assembly.Location), "..", "..", "..", "data", "astronaut.png");

        public ImageProcessorTests()
        {
            TestEnvironment.Init();
            ModuleSettings.Default.Reset();
        }

        [Fact]
        public void Portrait_is_rewritten_cropped_around_its_face()
        {
            var file = Path.Combine(TestEnvironment.NewFolder(), "portrait.png");
            File.Copy(Portrait, file);
            Rectangle face, crop;
            using (var processor = new ImageProcessor(file))
            {
                face = processor.FaceRectangle;
                crop = processor.CropRectangle;
            }
            // The portrait's face is expected to cover the point (240, 150), and the crop to hold
            // the whole face.
            Assert.True(face.Contains(new Point(240, 150)), $"face {face}");
            Assert.True(crop.Contains(face), $"crop {crop}, face {face}");

            // Rewrites the file in place; after that its size equals the crop found before, and
            // its width over height, rounded to one decimal, equals 35/45 ≈ 0.8.
            var result = ImageProcessor.InstantProcessImage(file, ImageProcessorMode.Never, false);

            Assert.NotEqual(ImageProcessorResult.FaceNotFound, result);
            using (var image = Image.FromFile(file))
            {
                Assert.Equal(crop.Size, image.Size);
                Assert.Equal(35 / 45.0, image.Width / (double)image.Height, 1);
            }
        }

        [Fact]
        public void Photo_without_a_face_gives_FaceNotFound_and_a_square_in_the_middle()
        {
            using (var blank = new Bitmap(1000, 1500))
            using (var processor = new ImageProcessor(blank))
            {
                Assert.Equal(ImageProcessorResult.FaceNotFound, processor.ProcessingResult);
                // A 200-pixel square centered in the blank 1000 × 1500 image: (1000 − 200) / 2 =
                // 400 and (1500 − 200) / 2 = 600.
                Assert.Equal(new Rectangle(400, 600, 200, 200), processor.FaceRectangle);
            }
        }

        [Fact]
        public void With_find_faces_off_no_face_is_looked_for_and_the_crop_starts_from_the_middle_square()
        {
            CoreSettings.Default.EnableFaceDetection = false;
            try
            {
                using (var portrait = new Bitmap(Portrait))
                using (var processor = new ImageProcessor(portrait))
                {
                    // With detection off, nothing is looked for, yet the result is not
                    // FaceNotFound, unlike the blank image with detection on.
                    Assert.Empty(processor.RawRectangles);
                    Assert.NotEqual(ImageProcessorResult.FaceNotFound, processor.ProcessingResult);
                    Assert.Equal(new Rectangle(204, 204, 104, 104), processor.FaceRectangle);
                }
            }
            finally
            {
                // Module settings are reset by the constructor but core settings are not, so
                // detection must be switched back on here.
                CoreSettings.Default.EnableFaceDetection = true;
            }
        }

        [Fact]
        public void Crop_grows_the_face_by_the_zoom_takes_the_ratio_and_offsets_and_flags_a_frame_that_does_not_fit()
        {
            ModuleSettings.Default.Zoom = 50;
            ModuleSettings.Default.WidthRatio = 3;
            ModuleSettings.Default.HeightRatio = 4;
            ModuleSettings.Default.VerticalOffset = 10;
            ModuleSettings.Default.HorizontalOffset = 0;
            using (var blank = new Bitmap(600, 600))
            using (var processor = new ImageProcessor(blank))
            {
                processor.FaceRectangle = new Rectangle(200, 150, 100, 100);
                // Zoom 50 turns the 100-wide face into a 200-wide frame; 3:4 gives a height of 200
                // × 4 / 3 ≈ 267; the frame is centered across (250 − 100 = 150), and its top of 77
                // is 10 below the centered top of 200 − 133.5 ≈ 67.
                Assert.Equal(new Rectangle(150, 77, 200, 267), processor.CropRectangle);
                Assert.False(processor.NotFit);

                // A face near the right edge needs a frame that cannot fit, so NotFit is set,
                // while the crop is still kept inside the image.
                processor.FaceRectangle = new Rectangle(480, 20, 100, 100);
                Assert.True(processor.NotFit);
                Assert.True(new Rectangle(0, 0, 600, 600).Contains(processor.CropRectangle));

                processor.ApplyCropRectangle = false;
                // Assigning the same face again rebuilds the crop, which with ApplyCropRectangle
                // off is the whole image.
                processor.FaceRectangle = processor.FaceRectangle;
                Assert.Equal(new Rectangle(0, 0, 600, 600), processor.CropRectangle);
            }
        }

        [Fact]
        public void Gamma_then_brightness_and_contrast_tables_map_the_grey_levels()
        {
            // Cropping and resizing are off, so the 2 × 1 image keeps both pixels for Greys to
            // read.
            ModuleSettings.Default.ApplyCropSettings = false;
            ModuleSettings.Default.ResizingEnabled = false;
            using (var stripes = new Bitmap(2, 1))
            {
                stripes.SetPixel(0, 0, Color.FromArgb(64, 64, 64));
                stripes.SetPixel(1, 0, Color.FromArgb(192, 192, 192));
                using (var processor = new ImageProcessor(stripes))
                {
                    processor.Gamma = 2;
                    // Gamma 2 acts as 255 × (v / 255)^(1/2): 64 gives √(64 × 255) ≈ 127.7, so 128,
                    // and 192 gives ≈ 221.3, so 221.
                    Assert.Equal(new[] { 128, 221 }, Greys(processor));

                    processor.Gamma = 1;
                    processor.Contrast = 50;
                    // The settings stay on the processor, and each clone applies the current ones;
                    // contrast 50 pushes the greys apart, 64 to 1 and 192 to 255.
                    Assert.Equal(new[] { 1, 255 }, Greys(processor));

                    processor.Contrast = -50;
                    processor.Brightness = 10;
                    // The gap falls from 128 to 64 (165 − 101), and the midpoint moves up from 128
                    // to 133.
                    Assert.Equal(new[] { 101, 165 }, Greys(processor));
                }
            }
        }

        private static int[] Greys(ImageProcessor processor)
        {
            using (var image = processor.CloneProcessedImage())
            {
                // The pixels are grey, so the red channel alone gives each level.
                return Enumerable.Range(0, image.Width).Select(x => (int)image.GetPixel(x, 0).R).ToArray();
            }
        }

        /// <summary>
        /// libgdiplus (Mono) reads EXIF tags but writes none: the tags are read, and the rewrite
        /// keeps the photo's format as RestoreTags does it.
        /// </summary>
        [Fact]
        public void Exif_tags_are_read_and_the_rewrite_keeps_the_format()
        {
            var file = Path.Combine(TestEnvironment.NewFolder(), "tagged.jpg");
            TestEnvironment.SaveJpegWithExif(Portrait, file, orientation: 1);
            var tags = new ExifTagsContainer();
            tags.LoadTags(file);
            // 0x0112 is the EXIF Orientation tag that was written just above.
            Assert.Contains(tags.Tags, t => t.Id == 0x0112);

            ImageProcessor.InstantProcessImage(file, ImageProcessorMode.Never, false);

            using (var image = Image.FromFile(file))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                Assert.True(image.Width < 512);
            }
        }
    }
}
