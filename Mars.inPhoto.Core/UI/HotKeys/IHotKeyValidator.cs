/*
 * Service that checks whether a given hot key is acceptable.
 */
namespace Mars.inPhoto.Core.UI.HotKeys
{
    using Common.Controls;

    public interface IHotKeyValidator : IService
    {
        bool Validate(HotKey hotKey);
    }
}
