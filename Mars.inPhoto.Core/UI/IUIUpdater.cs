/*
 * A single call that refreshes the user interface.
 */
namespace Mars.inPhoto.Core.UI
{
    public interface IUIUpdater
    {
        void UpdateInterface();
    }
}
