/*
 * Runs a batch of image files through an image processor one at a time, working on a copy of each
 * file in a private temp directory so the source stays as it is until an outcome is known. Execute
 * drives the loop, TryProcessFile turns per-file exceptions into results, and the helpers route
 * each outcome: accepted files go to the configured target, while rejected or failed files may be
 * copied to an unprocessed folder. Success, canceled and face-not-found counters are reset by
 * Execute, updated per file, and topped up at the end so that they cover the whole file list.
 * Events let a host report progress and decide on errors and overwrites.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reactive.Concurrency;
using Mars.Common;
using Mars.Common.Core;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.PhotoProcessor
{
    public partial class Worker
    {
        private readonly IImageProcessor imageProcessor;
        private readonly IImageFormatConverter converter;
        private readonly IFileSystemService fileSystem;
        private readonly Parameters parameters;
        
        public int SuccessCount { get; private set; }
        public int CanceledCount { get; private set; }
        public int FaceNotFoundCount { get; private set; }
        public IScheduler UIScheduler { get; set; }

        /// <summary>
        /// Every event starts with an empty handler, so raising it with Invoke needs no null check
        /// even when no subscriber is attached.
        /// </summary>
        public event EventHandler<EventArgs<int>> FileProcessing = (s, e) => { };
        public event EventHandler<EventArgs<int>> FileProcessed = (s, e) => { };
        public event EventHandler<FileEventArgs> FilePostProcess = (s, e) => { };
        public event EventHandler<FileErrorEventArgs> FileError = (s, e) => { };
        public event EventHandler<EventArgs<string>> ProcessingError = (s, e) => { };
        public event EventHandler<EventArgs<CaptureResult>> Completed = (s, e) => { };
        public event EventHandler<FileOverwriteEventArgs> QueryFileOverwrite = (s, e) => {};

        /// <summary>
        /// Immutable settings for one run, fixed at construction.
        /// </summary>
        public class Parameters
        {
            public string[] Files { get; }
            public IFileTarget Target { get; }
            public bool MoveUnprocessed { get; }
            public string UnprocessedDestination { get; }
            public bool RemoveSource { get; }
            public bool RemoveToRecycle { get; }

            public Parameters(string[] files, IFileTarget target, bool moveUnprocessed, string unprocessedDestination,
                bool removeSource, bool removeToRecycle)
            {
                Files = files;
                Target = target;
                MoveUnprocessed = moveUnprocessed;
                UnprocessedDestination = unprocessedDestination;
                RemoveSource = removeSource;
                RemoveToRecycle = removeToRecycle;
            }
        }

        public class FileEventArgs : EventArgs
        {
            public string FileName { get; set; }
        }

        public class FileErrorEventArgs : FileEventArgs
        {
            public string Error { get; set; }
            public bool Cancel { get; set; }
        }

        public Worker(Parameters parameters, IImageProcessor imageProcessor, IImageFormatConverter converter, IFileSystemService fileSystem)
        {
            this.parameters = parameters;
            this.imageProcessor = imageProcessor;
            this.converter = converter;
            this.fileSystem = fileSystem;
        }
                
        /// <summary>
        /// Result starts as NoFaceFound, so an empty file list completes with that value. The loop
        /// stops at the first result that IsSuccessful rejects, and later files are left untouched.
        /// </summary>
        public void Execute()
        {
            CaptureResult result = CaptureResult.NoFaceFound;
            SuccessCount = 0;
            FaceNotFoundCount = 0;
            CanceledCount = 0;

            try
            {
                string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempDir);

                // Progress numbers are one-based and bumped before FileProcessed is raised: with
                // three files, FileProcessing receives 1, 2, 3 and FileProcessed receives 2, 3, 4.
                int fileCount = 1;

                foreach (var file in parameters.Files)
                {
                    Console.Out.WriteLine("Processing file: {0}", file);
                    Log.InfoFormat("Processing file: {0}", file);

                    OnFileProcessing(fileCount);
                    result = TryProcessFile(file, tempDir);
                    if (!result.IsSuccessful())
                    {
                        break;
                    }

                    fileCount++;
                    OnFileProcessed(fileCount);
                }
                // Reached after the loop ends or breaks; an exception thrown earlier jumps to the
                // catch instead.
                Directory.Delete(tempDir, true);
            }
            catch (Exception e)
            {
                OnProcessingError(e);
            }
            
            // Runs even after a processing error, so files never reached are still counted, as
            // canceled.
            CountUnprocessedFiles();
            OnCompleted(result);            
        }

        /// <summary>
        /// An exception is handed to FileError handlers; if one sets Cancel, the result becomes
        /// UnknowError, otherwise the default CaptureResult value is returned.
        /// </summary>
        CaptureResult TryProcessFile(string sourceFile, string tempDir)
        {
            CaptureResult result = default(CaptureResult);
            try
            {
                string tempFile = CopyFileToTempDir(sourceFile, tempDir);
                var context = new FileProcessingContext(sourceFile, tempFile);

                result = ProcessFile(context);
            }
            catch (Exception e)
            {
                if (OnFileError(sourceFile, e))
                {
                    result = CaptureResult.UnknowError;
                }
            }

            return result;
        }

        private static void PreProcess(FileProcessingContext context)
        {
            context.Apply(OrientationPreprocessor.ApplyOrientation);
        }

        /// <summary>
        /// Does nothing when there is neither a size limit nor a nonzero compression setting, and
        /// does nothing for non-JPEG images.
        /// </summary>
        private void ApplyCompressionStrategy(FileProcessingContext context)
        {
            if (!Settings.Default.LimitImageSize && Settings.Default.ImageCompression == 0) {
                return; // we dont have to apply compression stategy
            }

            IImageCompressionStrategy strategy = CompressionStrategy.GetCurrent();

            try
            {
                // The image is re-encoded into memory first, because a Bitmap built from a path
                // keeps that file open until it is disposed, so the file can only be rewritten
                // after the using block ends.
                using (var ms = new MemoryStream())
                {
                    using (var image = new Bitmap(context.WorkingFile))
                    {
                        if (image.RawFormat.Guid != ImageFormat.Jpeg.Guid)
                            return; // only jpg files support compression for now..

                        strategy.Execute(image);
                        image.Save(ms, strategy.Encoder, strategy.EncoderParams);
                    }

                    // Truncate requires the file to exist and empties it before the re-encoded
                    // bytes are copied in from the start of the stream.
                    using (var output = new FileStream(context.WorkingFile, FileMode.Truncate))
                    {
                        ms.Position = 0;
                        ms.CopyTo(output);
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Error("Image size limit too low");
            }
        }

        /// <summary>
        /// FaceNotFound and any unlisted outcome report NoFaceFound, but only FaceNotFound
        /// increments FaceNotFoundCount, while the unlisted outcomes count as canceled.
        /// FaceErrorOccurred and FaceToSmall neither move the source nor change a counter. The
        /// working copy is deleted in every case.
        /// </summary>
        private CaptureResult HandleFailedResult(FileProcessingContext context, ImageProcessorResult result)
        {
            CaptureResult captureResult = CaptureResult.NoFaceFound;

            switch (result.Outcome)
            {
                case ImageProcessingOutcome.FaceNotFound:
                    MoveUnprocessedFile(context.SourceFile);
                    UpdateCounters(result);
                    break;
                case ImageProcessingOutcome.FaceErrorOccurred:
                    captureResult = CaptureResult.UnknowError;
                    break;
                case ImageProcessingOutcome.FaceToSmall:
                    captureResult = CaptureResult.FaceToSmall;
                    break;
                default:
                    MoveUnprocessedFile(context.SourceFile);
                    CanceledCount++;
                    break;
            }

            File.Delete(context.WorkingFile);
            return captureResult;
        }

        /// <summary>
        /// The copy overwrites any file of the same name already in the temp directory, so sources
        /// with equal names from different folders reuse one temp path. ReadOnly is cleared on the
        /// copy so that later steps can rewrite and delete it.
        /// </summary>
        private static string CopyFileToTempDir(string sourceFile, string tempDir)
        {
            string tempFile = IOUtils.CombinePath(tempDir, Path.GetFileName(sourceFile));
            FileInfo fileInfo = new FileInfo(sourceFile);
            fileInfo.CopyTo(tempFile, true).Attributes &= ~FileAttributes.ReadOnly;
            return tempFile;
        }

        private void MoveUnprocessedFile(string sourceFile)
        {
            if (!parameters.MoveUnprocessed)
                return;

            string dest = IOUtils.CombinePath(parameters.UnprocessedDestination, Path.GetFileName(sourceFile));

            // File.Copy in MoveFile does not overwrite, so an existing destination must be deleted
            // first. A QueryFileOverwrite handler has to opt in, because ShouldOverwrite starts as
            // false; otherwise the file is skipped.
            if (File.Exists(dest) && ShouldOverwriteFile(dest))
            {
                DeleteFile(dest);
                MoveFile(sourceFile, dest);
            }
            else if (!File.Exists(dest))
            {
                MoveFile(sourceFile, dest);
            }
        }

        /// <summary>
        /// Without RemoveSource this only copies; the source is deleted only after File.Copy has
        /// returned without throwing.
        /// </summary>
        private void MoveFile(string sourceFile, string destFile)
        {
            File.Copy(sourceFile, destFile);
            if (parameters.RemoveSource)
            {
                DeleteFile(sourceFile);
            }
        }

        /// <summary>
        /// When the target rejects the file, the working copy is deleted, the file counts as
        /// canceled, and its source may be copied to the unprocessed folder. The source was not
        /// removed, because SendToTarget deletes it only on acceptance.
        /// </summary>
        void ProceedWithProcessedFile(FileProcessingContext context, ImageProcessorResult result)
        {
            if (SendToTarget(context))
            {
                UpdateCounters(result);
            }
            else
            {
                File.Delete(context.WorkingFile);
                CanceledCount++;
                MoveUnprocessedFile(context.SourceFile);
            }
        }

        ImageProcessorResult ProcessImage(FileProcessingContext context)
        {
            return imageProcessor.Process(context);
        }

        private void OnFileProcessing(int fileCount)
        {
            FileProcessing.Invoke(this, new EventArgs<int>() { Data = fileCount });
        }

        private void OnFileProcessed(int fileCount)
        {
            FileProcessed.Invoke(this, new EventArgs<int>() { Data = fileCount });
        }

        /// <summary>
        /// Handlers receive Cancel as false, and whatever value they leave there is returned to
        /// TryProcessFile.
        /// </summary>
        private bool OnFileError(string fileName, Exception exception)
        {
            Log.Error($"File error: {exception}");
            var e = new FileErrorEventArgs()
            {
                FileName = fileName,
                Error = exception.Message,
                Cancel = false
            };
            FileError.Invoke(this, e);
            return e.Cancel;
        }

        private void OnProcessingError(Exception exception)
        {
            Log.Error($"Processing error: {exception}");
            ProcessingError.Invoke(this, new EventArgs<string>() { Data = exception.Message });
        }

        private void OnCompleted(CaptureResult result)
        {
            Completed.Invoke(this, new EventArgs<CaptureResult>() { Data = result });
        }

        private bool ShouldOverwriteFile(string destFile)
        {
            var e = new FileOverwriteEventArgs() { FileName = destFile, ShouldOverwrite = false };
            QueryFileOverwrite.Invoke(this, e);
            return e.ShouldOverwrite;
        }

        /// <summary>
        /// Handlers get the working copy's path, not the source path.
        /// </summary>
        private void OnPostProcess(FileProcessingContext context)
        {
            FilePostProcess.Invoke(this, new FileEventArgs() { FileName = context.WorkingFile });
        }

        bool SendToTarget(FileProcessingContext context)
        {
            // The source is removed only once the target has accepted the working file, and is
            // kept where the target has written the result over it.
            var sourceWritten = File.GetLastWriteTimeUtc(context.SourceFile);
            // The target receives both paths: the processed working copy and the original source.
            var accepted = parameters.Target.Accept(context.WorkingFile, context.SourceFile);
            if (accepted && parameters.RemoveSource && File.GetLastWriteTimeUtc(context.SourceFile) == sourceWritten)
            {
                DeleteFile(context.SourceFile);
            }

            return accepted;
        }

        void DeleteFile(string path)
        {
            fileSystem.DeleteFile(path);
        }

        /// <summary>
        /// Skipped outcomes count as successes, like every outcome other than FaceNotFound.
        /// </summary>
        void UpdateCounters(ImageProcessorResult result)
        {
            switch (result.Outcome)
            {
                case ImageProcessingOutcome.FaceNotFound:
                    FaceNotFoundCount++;
                    break;
                case ImageProcessingOutcome.Skipped:
                    SuccessCount++;
                    break;
                default:
                    SuccessCount++;
                    break;
            }
        }

        /// <summary>
        /// Any file not reflected in the three counters is added to CanceledCount. For example,
        /// with 10 files where the loop stopped after 4 successes and 1 face-not-found, the total
        /// is 5, so CanceledCount grows by 5 and the counters sum to 10.
        /// </summary>
        void CountUnprocessedFiles()
        {
            int totalProcessedCount = SuccessCount + CanceledCount + FaceNotFoundCount;
            if (totalProcessedCount < parameters.Files.Length)
            {
                CanceledCount += parameters.Files.Length - totalProcessedCount;
            }
        }
    }
}
