/*
 * Name and ID pair describing one camera available for selection.
 */
namespace Mars.inPhoto.Core
{
    public interface ICameraInfo
    {
        string Name { get; }

        string ID { get; }
    }
}
