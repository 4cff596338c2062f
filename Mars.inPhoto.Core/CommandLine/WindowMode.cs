/*
 * Window layout modes kept alongside the command-line types.
 */
namespace Mars.inPhoto.Core.CommandLine
{
    public enum WindowMode
    {
        Default, Normal, Compact
    }
}
