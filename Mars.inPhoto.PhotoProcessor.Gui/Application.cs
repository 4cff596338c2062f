/*
 * Sets up the GUI photo-processor application on top of the shared InphotoApplication base. It
 * starts with a stub device type, allows the UI to run alongside command-line use and supplies its
 * own dependency-injection module. It also adds its two settings groups after the base ones and
 * returns its own code and icon.
 */
using System.Collections.Generic;
using System.Drawing;
using Autofac;
using Mars.Common;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;
using Mars.inPhoto.PhotoProcessor.Services;
using Mars.Common.Profiles;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
    public class Application : InphotoApplication<CameraList, ApplicationController>
    {
        private const string ProductName = "ID Photo Processor";
        
        public Application()
            : base(DeviceType.Stub, ProductName)
        {
            AllowUIwithCli = true;
        }

        protected override InphotoModule<CameraList, ApplicationController> CreateAppModule()
        {
            return new PhotoProcessorGuiModule(GetAppInfo());
        }

        protected override ModuleAppSettings[] GetModulesSettings()
        {
            // Copies the base settings into a new list, so the array from the base is left
            // unchanged. This app's two settings objects are appended after the base entries.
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
