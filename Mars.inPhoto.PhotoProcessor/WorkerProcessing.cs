using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.PhotoProcessor
{
    public partial class Worker
    {
        /// <summary>
        /// One file: turned as the orientation setting says, processed, then written in the
        /// destination format with its resolution and compression, offered to the post-process
        /// tools and handed to the target. A file without a result is handled as failed; a
        /// cancel stops the batch.
        /// </summary>
        private CaptureResult ProcessFile(FileProcessingContext context)
        {
            PreProcess(context);
            var result = ProcessImage(context);
            if (result.Outcome != ImageProcessingOutcome.Success && result.Outcome != ImageProcessingOutcome.Skipped)
            {
                var failed = HandleFailedResult(context, result);
                return result.Outcome == ImageProcessingOutcome.Canceled ? CaptureResult.Failure : failed;
            }

            context.Apply(converter.Convert);
            context.ApplyInplace(new ResolutionFixer(result).FixDpi);
            ApplyCompressionStrategy(context);
            OnPostProcess(context);
            ProceedWithProcessedFile(context, result);
            return CaptureResult.Success;
        }
    }
}
