/*
 * Options dialog service whose pages can be added, or filtered by predicate; Show returns a bool.
 */
namespace Mars.inPhoto.Core.Options
{
    using System;
    using Common;
    using Common.Options;

    public interface IOptionsService : IService
    {
        void IncludePage(IOptionPage page);

        void ExcludePages(Predicate<IOptionPage> predicate);

        void OnlyPages(Predicate<IOptionPage> predicate);

        bool Show();
    }
}
