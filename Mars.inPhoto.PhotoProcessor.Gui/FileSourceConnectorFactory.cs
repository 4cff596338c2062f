/*
 * Chooses between the automatic command-line file connector and the interactive browser connector.
 * It fills the chosen connector's public service properties from the Autofac container.
 */
using Autofac;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    public class FileSourceConnectorFactory
    {
        private readonly IComponentContext componentContext;

        public FileSourceConnectorFactory(IComponentContext componentContext)
        {
            this.componentContext = componentContext;
        }

        public IImageSourceConnector Create(bool autoCaptureMode, string source)
        {
            IImageSourceConnector connector = autoCaptureMode ?
                CreateAutoConnector(source) :
                new FileSourceConnector();

            // Both connector types take their services as settable properties, not constructor
            // parameters, so this injection has to happen before Connect. Properties that are
            // already set are left as they are.
            componentContext.InjectUnsetProperties(connector);
            return connector;
        }

        private IImageSourceConnector CreateAutoConnector(string source)
        {
            var cli = componentContext.Resolve<ICommandLineService<CommandLineParameters>>();
            // The mask comes from the parsed command line, while the source string is supplied by
            // the caller.
            return new AutoCaptureFileSourceConnector(source, cli.Parameters.Mask);
        }
    }
}
