/*
 * Messenger between instances: detects a running instance, sends it command lines, and asks
 * whether it is the CLI.
 */
namespace Mars.inPhoto.Core.Messaging
{
    using Common.Messaging;
    using CommandLine;

    public interface IInphotoMessenger : IMessageListener, IService
    {
        bool IsSecondaryInstance();

        void SendCommandLine(CommandLineParameters cmdLine);

        bool RequestIsCli();
    }
}
