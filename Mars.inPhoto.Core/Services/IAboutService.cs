/*
 * Service with one call that shows the application's about information.
 */
namespace Mars.inPhoto.Core.Services
{
    public interface IAboutService : IService
    {
        void Show();
    }
}
