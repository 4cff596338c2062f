namespace Mars.inPhoto.Core.CommandLine
{
    /// <summary>
    /// Parameters must have a parameterless constructor so a default set can be built.
    /// </summary>
    public interface ICommandLineService<out TParameters> where TParameters : new()
    {
        /// <summary>
        /// Gets the parameters.
        /// </summary>
        TParameters Parameters { get; }

        /// <summary>
        /// Gets the command line.
        /// </summary>
        string CommandLine { get; }
    }
}
