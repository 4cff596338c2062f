/*
 * Shared service that shows the time-lapse capture interface.
 */
namespace Mars.inPhoto.Core.Tlc
{
    [ServiceMeta(Shared = true)]
    public interface ITimeLapseCaptureUI : IService
    {
        void Show();
    }
}
