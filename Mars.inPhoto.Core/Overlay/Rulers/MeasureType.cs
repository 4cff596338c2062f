/*
 * Ruler measurement choices: full width, full height, or the length of a vector.
 */
namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public enum MeasureType
    {
        FullWidth, FullHeight, VectorLength
    }
}
