using System.Collections.Generic;
using System.Drawing;
using Autofac;
using Mars.Common;
using Mars.quariVia.Core;
using Mars.quariVia.Core.CommandLine;
using Mars.quariVia.Core.Execution;
using Mars.quariVia.PhotoProcessor.Gui.Browser;
using Mars.quariVia.PhotoProcessor.Gui.Commands;
using Mars.quariVia.PhotoProcessor.Gui.Properties;
using Mars.quariVia.PhotoProcessor.Services;
using Mars.Common.Profiles;

namespace Mars.quariVia.PhotoProcessor.Gui
{
    /// <summary>
    /// Application host for the ID photo processor: wires the GUI module, its settings, icon and
    /// app code into the shared base.
    /// </summary>
    public class Application : QuariviaApplication<CameraList, ApplicationController>
    {
        private const string ProductName = "ID Photo Processor";
        
        public Application()
            : base(DeviceType.Stub, ProductName)
        {
            // Lets the window open even when command-line arguments are present, so auto-capture
            // runs still show the UI.
            AllowUIwithCli = true;
        }

        protected override QuariviaModule<CameraList, ApplicationController> CreateAppModule()
        {
            return new PhotoProcessorGuiModule(GetAppInfo());
        }

        protected override ModuleAppSettings[] GetModulesSettings()
        {
            // Keeps the base module settings and appends this app's two, so base entries come
            // first in the returned array.
            return new List<ModuleAppSettings>(base.GetModulesSettings())
            {
                new PhotoProcessorModuleAppSettings(),
                new PhotoProcessorGuiModuleAppSettings()
            }.ToArray();
        }

        protected override byte GetAppCode()
        {
            return 9;
        }

        protected override Icon GetAppIcon()
        {
            return Resources.IDPhotoProcessor3;
        }
    }
}
