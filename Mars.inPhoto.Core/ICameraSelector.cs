/*
 * Service with a single action that selects a camera.
 */
namespace Mars.inPhoto.Core
{
    public interface ICameraSelector : IService
    {
        void SelectCamera();
    }
}
