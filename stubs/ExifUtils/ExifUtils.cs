// Stand-in for the ExifUtils library (not served by any registry here): reads the EXIF tags
// asked for from an image's property items; only what the orientation preprocessor calls.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ExifUtils.Exif.TagValues;

namespace ExifUtils.Exif
{
    /// <summary>
    /// EXIF tag numbers.
    /// </summary>
    public enum ExifTag
    {
        Orientation = 0x0112
    }

    /// <summary>
    /// One tag read from an image.
    /// </summary>
    public class ExifProperty
    {
        public ExifProperty(ExifTag tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        public ExifTag Tag { get; }
        public object Value { get; }
    }

    public class ExifPropertyCollection
    {
        private readonly Dictionary<ExifTag, ExifProperty> properties = new Dictionary<ExifTag, ExifProperty>();

        internal void Add(ExifProperty property) => properties[property.Tag] = property;

        public bool Contains(ExifTag tag) => properties.ContainsKey(tag);

        public ExifProperty this[ExifTag tag] => properties[tag];
    }
}

namespace ExifUtils.Exif.TagValues
{
    /// <summary>
    /// Where row 0 and column 0 of the stored image are, as the EXIF orientation tag says.
    /// </summary>
    public enum ExifTagOrientation : ushort
    {
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8
    }
}

namespace ExifUtils.Exif.IO
{
    public static class ExifReader
    {
        /// <summary>
        /// The asked-for tags that the image has; the orientation as its enum value.
        /// </summary>
        public static ExifPropertyCollection GetExifData(Image image, params ExifTag[] tags)
        {
            var result = new ExifPropertyCollection();
            foreach (var item in image.PropertyItems.Where(p => tags.Contains((ExifTag)p.Id)))
            {
                var tag = (ExifTag)item.Id;
                if (tag == ExifTag.Orientation && item.Value.Length >= 2)
                {
                    result.Add(new ExifProperty(tag, (ExifTagOrientation)System.BitConverter.ToUInt16(item.Value, 0)));
                }
            }
            return result;
        }
    }
}
