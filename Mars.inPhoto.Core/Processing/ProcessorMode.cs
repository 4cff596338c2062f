/*
 * Bit flags, so modes combine: Preview | Capturing gives 0x3.
 */
namespace Mars.inPhoto.Core.Processing
{
    using System;

    [Flags]
    public enum ProcessorMode
    {
        None = 0x0,
        Preview = 0x1,
        Capturing = 0x2,
        CapturingPostProcess = 0x4
    }
}
