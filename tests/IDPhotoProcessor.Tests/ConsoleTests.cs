/*
 * Tests the console program as a separate mono process, each run given its own data folder through
 * INPHOTO_DATA_DIR, and tests the folder watcher in process. The class serves as the watcher's
 * image sender, so every path the watcher hands on lands in a blocking queue the test can wait on.
 * Prepare writes the settings the console run reads (destination, not in place) and copies the
 * sample portrait in as source photos. The remaining test parses source arguments directly.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.Cli;
using Mars.inPhoto.PhotoProcessor.Gui.FolderWatch;
using Xunit;
using GuiSettings = Mars.inPhoto.PhotoProcessor.Gui.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    public class ConsoleTests : IImageSenderService
    {
        /// <summary>
        /// A blocking collection lets the test wait, with a timeout, for paths sent from the
        /// watcher's own thread.
        /// </summary>
        private readonly BlockingCollection<string> sent = new BlockingCollection<string>();

        public ConsoleTests() => TestEnvironment.Init();

        private static Process StartConsole(string dataDir, string source)
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(ConsoleTests).Assembly.Location), "..", "..", "..", "..", "bin", "IDPhotoProcessor_CLI.exe");
            var info = new ProcessStartInfo("mono", $"\"{exe}\" /process /source=\"{source}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // EnvironmentVariables starts as a copy of the test process's environment; the data
            // folder is replaced, and INPHOTO_STARTED_BY is removed so the child does not inherit
            // it.
            info.EnvironmentVariables["INPHOTO_DATA_DIR"] = dataDir;
            info.EnvironmentVariables.Remove("INPHOTO_STARTED_BY");
            return Process.Start(info);
        }

        /// <summary>
        /// Returns the data folder; photos are copied in as p0.png, p1.png and so on, and the
        /// config sets Destination and PlaceInSource=False, so the results go to the destination
        /// folder.
        /// </summary>
        private static string Prepare(out string source, out string destination, int photos)
        {
            var data = TestEnvironment.NewFolder();
            source = TestEnvironment.NewFolder();
            destination = TestEnvironment.NewFolder();
            for (var i = 0; i < photos; i++)
            {
                File.Copy(ImageProcessorTests.Portrait, Path.Combine(source, $"p{i}.png"));
            }
            Directory.CreateDirectory(Path.Combine(data, "ID Photo Processor"));
            CoreSettingsProvider.Store(Path.Combine(data, "ID Photo Processor", "PhotoProcessor.config"),
                new System.Collections.Generic.Dictionary<string, string> { ["PlaceInSource"] = "False", ["Destination"] = destination });
            return data;
        }

        [Fact]
        public void Console_program_processes_a_folder_into_the_destination_and_reports_a_missing_source()
        {
            var data = Prepare(out var source, out var destination, 2);
            using (var run = StartConsole(data, source))
            {
                // The output is read to the end before waiting, so a full redirected pipe cannot
                // stall the child.
                var output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                Assert.Equal(0, run.ExitCode);
                // The unregistered notice is printed, yet the run still ends with exit code 0.
                Assert.Contains("Application copy is unregistered.", output);
                Assert.Contains("Saved to: " + Path.Combine(destination, "p1.png"), output);
            }
            Assert.Equal(new[] { "p0.png", "p1.png" }, Directory.GetFiles(destination).Select(Path.GetFileName).OrderBy(n => n));

            using (var run = StartConsole(data, Path.Combine(source, "missing.png")))
            {
                Assert.Contains("File/directory not found: " + Path.Combine(source, "missing.png"), run.StandardOutput.ReadToEnd());
            }
        }

        [Fact]
        public void Second_console_program_refuses_to_run_beside_the_first()
        {
            // Forty photos keep the first run busy long enough for the second one to start while
            // it is still working.
            var data = Prepare(out var source, out _, 40);
            using (var first = StartConsole(data, source))
            {
                // The first run has printed "Processing file", so it is past its own start-up
                // checks when the second run starts.
                while (!first.StandardOutput.ReadLine().StartsWith("Processing file")) { }
                using (var second = StartConsole(data, source))
                {
                    Assert.Contains("ID Photo Processor CLI is already running. Exiting.", second.StandardOutput.ReadToEnd());
                }
                // Killed because otherwise it would go on through all 40 photos.
                first.Kill();
            }
        }

        [Fact]
        public void Folder_watcher_hands_new_photos_on_and_skips_other_files_and_folders()
        {
            var folder = TestEnvironment.NewFolder();
            GuiSettings.Default.FileWatcherPath = folder;
            // The factory returns this test, so the watcher's images reach SendImage below.
            using (var watcher = new FolderWatcherService(() => this, null))
            {
                watcher.Start();
                Assert.True(watcher.IsRunning);
                // A folder with a .jpg name and a text file are both created, and neither may be
                // handed on.
                Directory.CreateDirectory(Path.Combine(folder, "sub.jpg"));
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "x");
                var photo = TestEnvironment.NewFile(folder, "new.png");

                Assert.True(sent.TryTake(out var first, 10000));
                Assert.Equal(photo, first);
                // Half a second more lets late events arrive; duplicates of the photo pass, but
                // any other path fails.
                Thread.Sleep(500);
                Assert.All(sent.ToArray(), path => Assert.Equal(photo, path));
                watcher.Stop();
                Assert.False(watcher.IsRunning);
            }
        }

        [Fact]
        public void Source_argument_falls_back_to_the_default_and_splits_its_entries()
        {
            // A path of only whitespace falls back to the default.
            Assert.Equal("/saved", FileSystemArgument.FromPathDefault(" ", "/saved").Path);
            // Entries are split at ';' and trimmed, the empty last one is dropped, and the space
            // inside "/b c" is kept.
            Assert.Equal(new[] { "/a.jpg", "/b c" }, FileSystemArgument.FromPathDefault("/a.jpg; /b c;", "/saved").Entries);
        }

        /// <summary>
        /// The IImageSenderService members, backed by the test's queue; Stop and Dispose have
        /// nothing to release.
        /// </summary>
        public int FilesInQueue => sent.Count;
        public void SendImage(string path) => sent.Add(path);
        public void Stop() { }
        public void Dispose() { }
    }
}
