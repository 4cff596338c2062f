/*
 * Process exit codes, where failures are negative and None is zero.
 */
namespace Mars.inPhoto.Core.Protection
{
    public enum ExitCode
    {
        TimeoutStartingService = -3,
        CouldNotStartService = -2,
        UnknownError = -1,
        None = 0
    }
}
