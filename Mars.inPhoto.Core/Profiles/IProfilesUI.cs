/*
 * User interface actions for profiles: create, manage, pick from a menu at a point, and update.
 */
namespace Mars.inPhoto.Core.Profiles
{
    using System.Drawing;
    using Mars.Common.Tools;

    public interface IProfilesUI : IService
    {
        void NewProfile();

        void ShowManager();

        void ShowSelectProfileMenu(Point location);

        void ShowUpdateProfile();
    }
}
