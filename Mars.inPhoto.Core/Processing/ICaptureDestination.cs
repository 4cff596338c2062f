namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Defines the getter of a final image buffer.
    /// </summary>
    [ServiceMeta(RegisterSelf = true)]
    public interface ICaptureDestination : IService
    {
        /// <summary>
        /// Process a specified final image for some purposes.
        /// </summary>
        /// <param name="context">The processor context holding the image.</param>
        void Receive(ProcessorContext context);
    }
}
