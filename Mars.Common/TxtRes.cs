namespace Mars.Common
{
    /// <summary>
    /// Texts that the shared code draws or prints.
    /// </summary>
    public static class TxtRes
    {
        /// <summary>
        /// Drawn across photos processed by an unregistered copy; {0} is the product name.
        /// </summary>
        public static string DemoText => "{0} DEMO";
    }
}
