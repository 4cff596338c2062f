/*
 * Outcomes of checking activation data: None, Ok, or which field was invalid.
 */
namespace Mars.inPhoto.Core.Protection
{
    internal enum CheckActivationDataResult
    {
        None,
        Ok,
        InvalidSerialNumber,
        InvalidActivationCode,
        InvalidAuthenticationCode,
        InvalidHardwareId,
    }
}
