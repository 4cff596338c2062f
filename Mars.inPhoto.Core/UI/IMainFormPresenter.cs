/*
 * Presenter that receives the main form it works with.
 */
namespace Mars.inPhoto.Core.UI
{
    public interface IMainFormPresenter
    {
        void SetMainForm(IMainForm form);
    }
}
