/*
 * Photo processing is tested both end to end and in parts. End to end, the main window runs and
 * the File button is clicked. In parts, the tests cover clipboard and TWAIN capture parameters,
 * orientation, copying and moving files, keeping the photo format, overwrite choices, a Worker
 * batch, progress calls on a UI scheduler, and format conversion. The class stands in for three
 * services: as the image processor it picks an outcome from the file name; as the capturing UI it
 * always refuses to overwrite; and as the progress form it records each call, some with the
 * current thread's name. The constructor resets the shared settings so each test starts from the
 * defaults.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows.Forms;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.Core.Processing;
using ImageFormatConverter = Mars.inPhoto.Core.Processing.ImageFormatConverter;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.PhotoProcessor;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Mars.inPhoto.PhotoProcessor.Gui.Parameters;
using Mars.inPhoto.PhotoProcessor.Gui.Services;
using Orientation = Mars.inPhoto.PhotoProcessor.Parameters.Orientation;
using Mars.inPhoto.PhotoProcessor.Services;
using Mars.inPhoto.PhotoProcessor.Targets;
using Xunit;
using Application = Mars.inPhoto.PhotoProcessor.Gui.Application;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using GuiSettings = Mars.inPhoto.PhotoProcessor.Gui.Properties.Settings;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class ProcessingTests : IImageProcessor, ICapturingServiceUI, IProgressFormService
    {
        /// <summary>
        /// Collects shown messages and supplies the yes or no Answer for questions.
        /// </summary>
        private readonly TestMessaging messaging = new TestMessaging();
        /// <summary>
        /// A concurrent queue, because progress calls are added on the UI scheduler's thread while
        /// the test reads them afterwards.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<string> progressCalls = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public ProcessingTests()
        {
            TestEnvironment.Init();
            // The settings are shared static defaults that other tests change, so they are reset
            // here.
            Settings.Default.Reset();
            Settings.Default.ExtensionsFilter = null;
            ImageProcessorModule.Properties.Settings.Default.Reset();
        }

        [Fact]
        public void File_button_processes_the_selected_photos_into_the_destination_with_the_demo_text()
        {
            var source = TestEnvironment.NewFolder();
            var destination = TestEnvironment.NewFolder();
            File.Copy(ImageProcessorTests.Portrait, Path.Combine(source, "one.png"));
            File.Copy(ImageProcessorTests.Portrait, Path.Combine(source, "two.png"));
            // The browser path is stored as a file URI, not as a plain folder path.
            Settings.Default.Path = new Uri(source).AbsoluteUri;
            Settings.Default.PlaceInSource = false;
            Settings.Default.Destination = destination;
            CoreSettings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Never;
            GuiSettings.Default.ShowProcessingStatistics = false;
            WindowBootstrapper.Check = form =>
            {
                // All photos are selected before File is clicked, so both files are processed.
                form.MainPanel.Controls.OfType<ImageBrowser>().Single().SelectAllItems();
                form.RightPanel.Controls.OfType<Button>().Single(b => b.Text == "File").PerformClick();
                var timer = new Timer { Interval = 200 };
                var waited = 0;
                timer.Tick += (s, e) =>
                {
                    // Polls every 200 ms until two results exist or 60000 ms have passed (300
                    // ticks), then closes the form, which ends Run.
                    if (Directory.GetFiles(destination).Length < 2 && (waited += 200) < 60000) return;
                    timer.Stop();
                    form.Close();
                };
                timer.Start();
            };

            new Application().Run<WindowBootstrapper>(new string[0]);

            var results = Directory.GetFiles(destination).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "one.png", "two.png" }, results);
            using (var result = new Bitmap(Path.Combine(destination, "one.png")))
            using (var original = new Bitmap(ImageProcessorTests.Portrait))
            {
                // Processing must make the result narrower than the portrait it came from.
                Assert.True(result.Width < original.Width);
                // The demo text runs from the lower left corner to the upper right one.
                Assert.True(Enumerable.Range(0, result.Width).Count(x => IsDemoRed(result.GetPixel(x, (result.Width - 1 - x) * result.Height / result.Width))) > 5);
            }
        }

        /// <summary>
        /// Red must exceed both green and blue by more than 90; for example (200, 60, 60) counts
        /// and (200, 150, 60) does not.
        /// </summary>
        private static bool IsDemoRed(Color c) => c.R - c.G > 90 && c.R - c.B > 90;

        [Fact]
        public void Clipboard_takes_exactly_one_photo_and_puts_it_on_the_clipboard_and_twain_one_photo()
        {
            var folder = TestEnvironment.NewFolder();
            var files = new[] { TestEnvironment.NewFile(folder, "a.png"), TestEnvironment.NewFile(folder, "b.png") };
            // The target factory returns null here, because this instance is expected to refuse
            // two files before any target is needed.
            var clipboard = new ClipboardCaptureParameters(() => null) { MessagingService = messaging };
            clipboard.Prepare(files);
            Assert.False(clipboard.IsValid);
            Assert.Equal("Please select a single image.", messaging.Messages.Last());

            // The Immediate scheduler runs the clipboard write at once on the test thread, so the
            // clipboard can be checked right after Accept.
            var destination = new ClipboardCaptureDestination(Scheduler.Immediate, messaging);
            clipboard = new ClipboardCaptureParameters(() => new ClipboardFileTarget(destination)) { MessagingService = messaging };
            clipboard.Prepare(files.Take(1));
            Assert.True(clipboard.IsValid);
            Clipboard.Clear();
            // The same file is passed as both source and result.
            Assert.True(clipboard.Target.Accept(files[0], files[0]));
            Assert.True(Clipboard.ContainsImage());

            var twain = new TwainCaptureParameters { MessagingService = messaging };
            // TWAIN parameters given a folder must not be valid.
            twain.Prepare(new[] { folder });
            Assert.False(twain.IsValid);
        }

        [Theory]
        [InlineData(Orientation.UseTag, 6, "top")]
        [InlineData(Orientation.UseTag, 1, "left")]
        [InlineData(Orientation.Rotate90Right, 1, "top")]
        [InlineData(Orientation.Rotate90Left, 1, "bottom")]
        [InlineData(Orientation.Rotate180, 1, "right")]
        [InlineData(Orientation.DontRotate, 6, "left")]
        public void Orientation_turns_the_photo_as_chosen(Orientation orientation, ushort exifOrientation, string redSide)
        {
            var folder = TestEnvironment.NewFolder();
            var picture = Path.Combine(folder, "half.png");
            // A 40 by 20 picture with red in the left 10 columns and blue elsewhere; the side that
            // ends up red shows which way it was turned.
            using (var half = new Bitmap(40, 20))
            using (var g = Graphics.FromImage(half))
            {
                g.Clear(Color.Blue);
                g.FillRectangle(Brushes.Red, 0, 0, 10, 20);
                half.Save(picture);
            }
            var file = Path.Combine(folder, "photo.jpg");
            // In EXIF, orientation 6 asks for a 90 degree clockwise turn, which moves the red left
            // edge to the top; 1 means no turn.
            TestEnvironment.SaveJpegWithExif(picture, file, exifOrientation);
            Settings.Default.Orientation = orientation;

            using (var photo = new Bitmap(file))
            {
                var turned = OrientationPreprocessor.ApplyOrientation(photo);
                var w = turned.Width;
                var h = turned.Height;
                // Samples a point 2 pixels in from the middle of each edge, treats red above 200
                // as the red strip, and expects exactly one side to match.
                var red = new[] { ("left", new Point(2, h / 2)), ("right", new Point(w - 3, h / 2)), ("top", new Point(w / 2, 2)), ("bottom", new Point(w / 2, h - 3)) }
                    .Where(side => turned.GetPixel(side.Item2.X, side.Item2.Y).R > 200).Select(side => side.Item1);
                Assert.Equal(new[] { redSide }, red);
            }
        }

        [Fact]
        public void Dropped_files_are_copied_or_moved_into_the_folder()
        {
            var folder = TestEnvironment.NewFolder();
            var target = Directory.CreateDirectory(Path.Combine(folder, "target")).FullName;
            var a = TestEnvironment.NewFile(folder, "a.png");
            var b = TestEnvironment.NewFile(folder, "b.png");
            var service = new FileSystemService();

            // Copy must leave the source in place, while Move must remove it.
            service.DoFileOperation(new[] { a }, target, FileOperation.Copy);
            service.DoFileOperation(new[] { b }, target, FileOperation.Move);

            Assert.True(File.Exists(a) && File.Exists(Path.Combine(target, "a.png")));
            Assert.True(!File.Exists(b) && File.Exists(Path.Combine(target, "b.png")));
        }

        [Fact]
        public void Unprocessed_and_object_photo_results_keep_the_photo_format()
        {
            var file = TestEnvironment.NewFile(TestEnvironment.NewFolder(), "photo.jpg", 80, 60);
            CoreSettings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Never;
            CoreSettings.Default.EnableImageProcessing = false;
            try
            {
                // With image processing turned off, both the ID and the object processing services
                // must still write the jpg back as JPEG.
                foreach (var service in new IImageProcessorService[] { new ImageProcessorModule.IDImageProcessing(), new ImageProcessorModule.ObjectImageProcessing() })
                {
                    var capturing = new CapturingService { UIScheduler = Scheduler.Immediate, AuthService = new AuthorizationService(messaging), ImageProcessorService = () => service };
                    capturing.Process(new FileProcessingContext(file, file));
                    using (var image = Image.FromFile(file))
                    {
                        Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    }
                }
            }
            finally
            {
                // Turned back on in finally, because the setting is shared with other tests.
                CoreSettings.Default.EnableImageProcessing = true;
            }

            // A turn that hands back a new bitmap is written in the photo's format too.
            new FileProcessingContext(file, file).Apply(bitmap => new Bitmap(bitmap));
            using (var image = Image.FromFile(file))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
            }
        }

        [Theory]
        [InlineData(OverwriteFile.Ask, true, true)]
        [InlineData(OverwriteFile.Ask, false, false)]
        [InlineData(OverwriteFile.Replace, false, true)]
        [InlineData(OverwriteFile.Skip, true, false)]
        public void Existing_result_is_replaced_as_the_overwrite_setting_says(OverwriteFile setting, bool userSaysYes, bool replaced)
        {
            // Ask follows the user's answer, Replace always overwrites and Skip never does,
            // whatever the answer.
            Settings.Default.Overwrite = (int)setting;
            messaging.Answer = userSaysYes;
            // The overwrite question goes through messaging, whose Answer was set just above.
            var service = new CapturingService { UIScheduler = Scheduler.Immediate, MessagingService = messaging };
            Assert.Equal(replaced, service.ShouldOverwriteFile("/x/result.jpg"));
        }

        [Fact]
        public void Batch_counts_results_moves_unprocessed_photos_removes_sources_and_stops_on_cancel()
        {
            var folder = TestEnvironment.NewFolder();
            var unprocessed = Directory.CreateDirectory(Path.Combine(folder, "unprocessed")).FullName;
            var output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            // Process picks each outcome from the file name: names starting with "ok" succeed,
            // "noface" finds no face, and every other name cancels.
            var files = new[] { "ok.png", "noface.png", "ok2.png", "cancel.png", "never.png" }
                .Select(n => TestEnvironment.NewFile(folder, n)).ToArray();
            Settings.Default.RemoveToRecycle = false;
            var fileSystem = new FileSystemService();
            var target = new DirectoryFileTarget(output) { FileSystemService = fileSystem };
            // This instance serves as the image processor, so the file names decide the outcomes.
            var worker = new Worker(new Worker.Parameters(files, target, true, unprocessed, true, false), this, ImageFormatConverter.Default, fileSystem);

            worker.Execute();

            // The batch stops at cancel.png, so never.png is counted as canceled along with it but
            // stays untouched in the folder; the ok results go to out, and noface and cancel go to
            // unprocessed.
            Assert.Equal(2, worker.SuccessCount);
            Assert.Equal(1, worker.FaceNotFoundCount);
            Assert.Equal(2, worker.CanceledCount);
            Assert.Equal(new[] { "ok.png", "ok2.png" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "cancel.png", "noface.png" }, Directory.GetFiles(unprocessed).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "never.png" }, Directory.GetFiles(folder).Select(Path.GetFileName));

            // A result the target refuses keeps its source, which joins the unprocessed ones; an
            // unprocessed photo whose name is taken there is skipped and stays.
            var refused = TestEnvironment.NewFile(folder, "ok3.png");
            // An older file with the same name already sits in the output folder.
            File.WriteAllText(Path.Combine(output, "ok3.png"), "older result");
            // noface.png from the first batch is still in unprocessed, so this new copy is skipped
            // and stays where it is, with no file error.
            var noface = TestEnvironment.NewFile(folder, "noface.png");
            // Giving the target this UI makes it ask ShouldOverwriteFile, which refuses, so ok3
            // counts as canceled and its source moves to unprocessed.
            target.UI = this;
            worker = new Worker(new Worker.Parameters(new[] { refused, noface }, target, true, unprocessed, true, false), this, ImageFormatConverter.Default, fileSystem);
            var errors = 0;
            worker.FileError += (s, e) => errors++;

            worker.Execute();

            Assert.Equal(0, errors);
            Assert.Equal(1, worker.CanceledCount);
            Assert.Equal(1, worker.FaceNotFoundCount);
            Assert.True(File.Exists(Path.Combine(unprocessed, "ok3.png")));
            Assert.True(File.Exists(noface));
        }

        /// <summary>
        /// Always refuses, which makes the target turn down the existing ok3.png result.
        /// </summary>
        public bool ShouldOverwriteFile(string filePath) => false;

        [Fact]
        public void Progress_form_and_file_errors_are_handled_on_the_UI_thread()
        {
            GuiSettings.Default.ShowProcessingStatistics = false;
            // The scheduler's thread is named "ui", so the recorded calls show whether they ran
            // there.
            using (var ui = new EventLoopScheduler(start => new System.Threading.Thread(start) { Name = "ui", IsBackground = true }))
            {
                var service = new CapturingService { UIScheduler = ui, MessagingService = messaging, ProgressForm = this, FileSystem = new FileSystemService() };
                // The task is made before Capture so that the Completed notification cannot be
                // missed.
                var completed = service.Completed.Take(1).ToTask();
                // A file that does not exist must lead to NotifyError, which is recorded with its
                // thread name.
                service.Capture(new[] { "/nonexistent/photo.png" }, new DirectoryFileTarget(TestEnvironment.NewFolder()));
                Assert.True(completed.Wait(30000));
            }
            Assert.Contains("NotifyError ui", progressCalls);
            // Show and the Set calls record no thread name, so they are left out; every other call
            // must have run on "ui".
            Assert.All(progressCalls.Where(c => !c.StartsWith("Set") && !c.StartsWith("Show")), c => Assert.EndsWith(" ui", c));
        }

        /// <summary>
        /// Never raised by the test; the empty handler lets the event be raised without a null
        /// check.
        /// </summary>
        public event EventHandler Canceled = (s, e) => { };
        public void Show() => progressCalls.Enqueue("Show");
        public void Hide() => progressCalls.Enqueue("Hide " + System.Threading.Thread.CurrentThread.Name);
        public void SetText(string text) => progressCalls.Enqueue("SetText");
        public void SetProgress(int value) => progressCalls.Enqueue("SetProgress");
        public void SetProgressLimit(int value) => progressCalls.Enqueue("SetProgressLimit");
        public void NotifyError() => progressCalls.Enqueue("NotifyError " + System.Threading.Thread.CurrentThread.Name);

        [Fact]
        public void Progress_form_made_off_the_UI_thread_is_ready_at_once()
        {
            using (var owner = new Form())
            {
                // Reading Handle creates the owner's window handle before the service is built on
                // another thread.
                Assert.NotEqual(IntPtr.Zero, owner.Handle);
                // The test passes if building the service and calling SetText on a pool thread
                // return without throwing.
                var made = System.Threading.Tasks.Task.Run(() => new ProgressFormService(owner, new BusyIndicatorService()).SetText("1 of 2"));
                while (!made.IsCompleted) System.Windows.Forms.Application.DoEvents();
                // Wait rethrows any exception the task ended with.
                made.Wait();
            }
        }

        [Fact]
        public void Destination_format_converts_the_result_or_keeps_it()
        {
            var file = TestEnvironment.NewFile(TestEnvironment.NewFolder(), "photo.png");
            // The default converter returns the same path and leaves the file as it is.
            Assert.Equal(file, ImageFormatConverter.Default.Convert(file));

            // The assertions take Infos[0] to be JPEG: the png is converted, the extension becomes
            // .jpg, and the original file is removed.
            var jpeg = new ImageFormatConverter(ImageFormatConverter.Infos[0]).Convert(file);
            Assert.Equal(Path.ChangeExtension(file, ".jpg"), jpeg);
            Assert.False(File.Exists(file));
            using (var image = Image.FromFile(jpeg))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
            }
        }

        public ImageProcessorResult Process(FileProcessingContext context)
        {
            var name = Path.GetFileNameWithoutExtension(context.SourceFile);
            // For example, "ok2" gives Success, "noface" gives FaceNotFound, and "cancel" or
            // "never" gives Canceled.
            var outcome = name.StartsWith("ok") ? ImageProcessingOutcome.Success
                : name == "noface" ? ImageProcessingOutcome.FaceNotFound
                : ImageProcessingOutcome.Canceled;
            return new ImageProcessorResult(null, 96, outcome);
        }
    }
}
