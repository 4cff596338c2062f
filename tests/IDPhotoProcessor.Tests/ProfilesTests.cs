/*
 * The tests run the real application with ProfilesBootstrapper, so they get the profiles service
 * the application builds. With it they create, apply, rename, copy, update and delete profiles.
 * That works on the shared settings and on the profile files under ProfilesService.Folder. The
 * constructor deletes that folder so each test starts with no profiles. WithProfiles passes the
 * test body to the bootstrapper through a static field before starting the application.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mars.Common.Profiles;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.PhotoProcessor;
using Xunit;
using Application = Mars.inPhoto.PhotoProcessor.Gui.Application;
using GuiSettings = Mars.inPhoto.PhotoProcessor.Gui.Properties.Settings;
using Settings = Mars.inPhoto.PhotoProcessor.Properties.Settings;

namespace IDPhotoProcessor.Tests
{
    /// <summary>
    /// Hands the test the profiles service of the container the application builds.
    /// </summary>
    public class ProfilesBootstrapper : IBootstrapper
    {
        /// <summary>
        /// A static hook that WithProfiles sets before each run; tests that use it must not run at
        /// the same time.
        /// </summary>
        public static Action<IProfilesService> Body = p => { };
        private readonly ApplicationInformation appInfo;
        private readonly IProfilesService profiles;

        public ProfilesBootstrapper(ApplicationInformation appInfo, IProfilesService profiles)
        {
            this.appInfo = appInfo;
            this.profiles = profiles;
        }

        public void Run()
        {
            // Application information is initialized before the body runs with the profiles
            // service.
            appInfo.Initialize();
            Body(profiles);
        }
    }

    public class ProfilesTests
    {
        public ProfilesTests()
        {
            TestEnvironment.Init();
            // Deletes the folder recursively, so no profile or current-profile state is carried
            // over from an earlier test.
            if (Directory.Exists(ProfilesService.Folder)) Directory.Delete(ProfilesService.Folder, true);
        }

        private static void WithProfiles(Action<IProfilesService> body)
        {
            ProfilesBootstrapper.Body = body;
            new Application().Run<ProfilesBootstrapper>(new string[0]);
        }

        [Fact]
        public void Applied_profile_brings_back_its_values_and_tells_the_module()
        {
            string changed = null;
            // ProfileChanged is static, so the handler is removed in finally to keep later tests
            // from writing to this test's variable.
            EventHandler<Mars.Common.Tools.EventArgs<string>> record = (s, e) => changed = e.Data;
            PhotoProcessorModuleAppSettings.ProfileChanged += record;
            try
            {
                WithProfiles(profiles =>
                {
                    Settings.Default.Destination = "/first";
                    // The profile captures "/first"; the value is then changed so that applying
                    // the profile has to bring it back.
                    profiles.Create("first", new[] { SettingsType.User, SettingsType.Application });
                    Settings.Default.Destination = "/second";

                    profiles.Apply("first");

                    Assert.Equal("/first", Settings.Default.Destination);
                    // A fresh Settings instance must also read "/first", so applying the profile
                    // reaches what newly loaded settings see, not only Default.
                    Assert.Equal("/first", new Settings().Destination);
                    Assert.Equal("first", profiles.CurrentProfile);
                });
            }
            finally
            {
                PhotoProcessorModuleAppSettings.ProfileChanged -= record;
            }
            // Once the application has finished, the event must have reported the applied
            // profile's name.
            Assert.Equal("first", changed);
        }

        [Fact]
        public void Profile_keeps_only_the_listed_properties_of_the_allowed_kinds()
        {
            WithProfiles(profiles =>
            {
                // Local is asked for, but the assertion expects only User to be kept.
                profiles.Create("user", new[] { SettingsType.Local, SettingsType.User });
                Assert.Equal(new[] { SettingsType.User }, profiles.ProfileInfo("user").Types);

                // Maps each module id in the saved XML to the names of its stored settings.
                var modules = XElement.Load(Path.Combine(ProfilesService.Folder, "user.profile")).Descendants("module")
                    .ToDictionary(m => (string)m.Attribute("id"), m => m.Elements("setting").Select(s => (string)s.Attribute("name")).ToArray());
                // The PhotoProcessor module stores nothing here, and Destination is left out of
                // the Gui module.
                Assert.Empty(modules["PhotoProcessor"]);
                Assert.Contains("ShowFileExtension", modules["PhotoProcessorGui"]);
                Assert.DoesNotContain("Destination", modules["PhotoProcessorGui"]);
            });
        }

        [Fact]
        public void Profiles_are_renamed_copied_deleted_and_the_current_one_updated()
        {
            WithProfiles(profiles =>
            {
                GuiSettings.Default.ShowFileExtension = true;
                profiles.Create("a", new[] { SettingsType.User });
                profiles.Apply("a");
                // Renaming the current profile must also rename CurrentProfile.
                profiles.Rename("a", "b");
                Assert.Equal("b", profiles.CurrentProfile);
                profiles.Copy("b", "c");
                Assert.Equal(new[] { "b", "c" }, profiles.Profiles);
                // Copying onto a name that already exists must throw IOException.
                Assert.Throws<IOException>(() => profiles.Copy("b", "c"));

                GuiSettings.Default.ShowFileExtension = false;
                // Update stores the current false value into "b", while "c" keeps the true it was
                // copied with.
                profiles.Update("b");
                GuiSettings.Default.ShowFileExtension = true;
                profiles.Apply("b");
                Assert.False(GuiSettings.Default.ShowFileExtension);
                profiles.Apply("c");
                Assert.True(GuiSettings.Default.ShowFileExtension);

                // "c" is current after the last Apply, so deleting it clears CurrentProfile to an
                // empty string.
                profiles.Delete("c");
                Assert.Equal(new[] { "b" }, profiles.Profiles);
                Assert.Equal(string.Empty, profiles.CurrentProfile);
            });
        }
    }
}
