/*
 * Licence request keyed by a byte program identifier, with a bool result.
 */
namespace Mars.inPhoto.Core.Protection
{
    public interface IGuardantLicense
    {
        bool GetLicense(byte ProgId);
    }
}
