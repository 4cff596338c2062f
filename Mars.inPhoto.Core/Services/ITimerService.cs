/*
 * Shared timer service with an enable flag, a seconds setting and Start.
 */
namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface ITimerService : IService
    {
        void Start();

        bool Enabled { get; set; }

        int Seconds { get; set; }
    }
}
