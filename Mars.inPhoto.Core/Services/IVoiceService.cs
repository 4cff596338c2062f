/*
 * Shared voice service: places a countdown control on a parent beside an anchor control, starts,
 * and runs or resets an informant.
 */
namespace Mars.inPhoto.Core.Services
{
    using System.Windows.Forms;

    [ServiceMeta(Shared = true)]
    public interface IVoiceService : IService
    {
        void AddCountDownControl(Control parent, Control anchorControl);

        void Start();

        void RunInformant();

        void ResetInformant();
    }
}
