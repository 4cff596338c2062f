/*
 * Rotates a bitmap according to the Orientation setting. The angle is either fixed or read from
 * the image's EXIF orientation tag. One static Rotator is shared by all calls.
 */
using System;
using System.Drawing;
using ExifUtils.Exif;
using ExifUtils.Exif.IO;
using ExifUtils.Exif.TagValues;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.PhotoProcessor.Parameters;
using Mars.inPhoto.PhotoProcessor.Properties;
using static Mars.inPhoto.Core.Processors.Rotation;

namespace Mars.inPhoto.PhotoProcessor {
    public static class OrientationPreprocessor {
        private static readonly Rotator rotator = new Rotator();

        public static Bitmap ApplyOrientation(Bitmap bitmap)
        {
            // The setting is read on every call, so a change takes effect from the next image.
            switch (Settings.Default.Orientation) {
                case Orientation.UseExifTag:
                    // The tag is read from the same bitmap that is then rotated.
                    return rotator.Rotate(bitmap, ReadRotation(bitmap));
                case Orientation.Rotate90:
                    return rotator.Rotate(bitmap, Rotation90);
                case Orientation.Rotate180:
                    return rotator.Rotate(bitmap, Rotation180);
                case Orientation.Rotate270:
                    return rotator.Rotate(bitmap, Rotation270);
                case Orientation.Default:
                default:
                    // Returns the input bitmap itself, not a copy.
                    return bitmap;
            }
        }

        /// <summary>
        /// Yields Rotation0 when the tag is missing or when its value is not one of the listed
        /// cases.
        /// </summary>
        private static Rotation ReadRotation(Bitmap bitmap)
        {
            var orientationDataCollection = ExifReader.GetExifData(bitmap, ExifTag.Orientation);
            if (orientationDataCollection.Contains(ExifTag.Orientation)) {
                var value = (ExifTagOrientation)orientationDataCollection[ExifTag.Orientation].Value;
                // Only BottomRight, RightTop and LeftBottom produce a rotation, of 180, 90 and
                // 270. TopLeft, TopRight, BottomLeft, LeftTop and RightBottom all map to
                // Rotation0.
                switch (value) {
                    case ExifTagOrientation.TopLeft:
                        return Rotation0;
                    case ExifTagOrientation.TopRight:
                        return Rotation0;
                    case ExifTagOrientation.BottomRight:
                        return Rotation180;
                    case ExifTagOrientation.BottomLeft:
                        return Rotation0;
                    case ExifTagOrientation.LeftTop:
                        return Rotation0;
                    case ExifTagOrientation.RightTop:
                        return Rotation90;
                    case ExifTagOrientation.RightBottom:
                        return Rotation0;
                    case ExifTagOrientation.LeftBottom:
                        return Rotation270;
                }
            }

            return Rotation0;
        }
    }
}
