// Stand-in for ExifLib (ExifLib.PCL): the orientation of a JPEG read from its EXIF, through MetadataExtractor.
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    /// <summary>EXIF orientation codes: the picture is shown turned by 180, 90 or 270 degrees clockwise.</summary>
    public enum ExifOrientation
    {
        BottomRight = 3,
        TopRight = 6,
        BottomLeft = 8
    }

    public class JpegInfo
    {
        public ExifOrientation Orientation;
    }

    public static class ExifReader
    {
        /// <summary>Reads the EXIF of a JPEG; a picture without EXIF (or not a JPEG) gives an orientation of 0.</summary>
        public static JpegInfo ReadJpeg(Stream stream)
        {
            var info = new JpegInfo();
            try
            {
                var ifd0 = JpegMetadataReader.ReadMetadata(stream).OfType<ExifIfd0Directory>().FirstOrDefault();
                if (ifd0 != null && ifd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out var orientation))
                    info.Orientation = (ExifOrientation)orientation;
            }
            catch (JpegProcessingException)
            {
            }
            return info;
        }
    }
}
