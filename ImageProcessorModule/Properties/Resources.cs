namespace ImageProcessorModule.Properties
{
    using System.Resources;

    /// <summary>
    /// The module's embedded files.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("ImageProcessorModule.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The photo the crop dialog opens for configuring the defaults.
        /// </summary>
        internal static byte[] TestImage => (byte[])resourceManager.GetObject("TestImage");
    }
}
