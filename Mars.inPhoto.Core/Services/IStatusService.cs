/*
 * Shared service that sets the current status text.
 */
namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IStatusService : IService
    {
        void Update(string status);
    }
}
