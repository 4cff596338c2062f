/*
 * Shared service that manages named settings profiles. It creates a profile from chosen settings
 * types, applies, updates, renames, copies and deletes profiles, and reports the current profile
 * or a given profile's info.
 */
namespace Mars.inPhoto.Core.Profiles
{
    using Common.Profiles;

    [ServiceMeta(Shared = true)]
    public interface IProfilesService : IService
    {
        void Create(string name, SettingsType[] types);

        void Apply(string name);

        void Update(string name);

        string[] Profiles { get; }

        string CurrentProfile { get; }

        void ResetCurrentProfile();

        IProfileInfo ProfileInfo(string name);

        void Rename(string oldName, string newName);

        void Delete(string name);

        void Copy(string src, string dst);
    }
}
