/*
 * Internal contract that routes one received command-line message.
 */
namespace Mars.inPhoto.Core.Messaging
{
    using CommandLine;
    using Cli;

    internal interface ICommandLineMessageDispatcher
    {
        void Dispatch(CommandLineMessage message);
    }
}
