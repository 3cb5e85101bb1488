using System;

namespace Rentara.FileManager.Domain
{
    /// <summary>
    /// The size of an image, and the names and types of the GDI+ image property (EXIF) tags.
    /// </summary>
    [Serializable]
    public class ImageDefinitions
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public string ResolutionDesc
        {
            // For example, Width 800 and Height 600 give "800x600".
            get { return string.Format("{0}x{1}", Width, Height); }
        }

        /// <summary>
        /// GDI+ property tag types (PropertyItem.Type).
        /// </summary>
        public enum PropertyTagType
        {
            /// <summary>
            /// GetMetaData converts only the types listed here. Any other type falls to its default
            /// case and stores the raw type number as the value.
            /// </summary>
            Byte = 1,
            ASCII = 2,
            Int16 = 3,
            Int32 = 4,
            Rational = 5,
            Undefined = 7,
            SLONG = 9,
            SRational = 10
        }

        /// <summary>
        /// GDI+ property tag ids (PropertyItem.Id) that are kept as meta information.
        /// </summary>
        public enum ImagePropertyIDTags
        {
            /// <summary>
            /// Only ids named here are read by GetMetaData. The member name is the dictionary key,
            /// so renaming a member changes the key.
            /// </summary>
            ImageDescription = 0x010E,
            EquipMake = 0x010F,
            EquipModel = 0x0110,
            Orientation = 0x0112,
            XResolution = 0x011A,
            YResolution = 0x011B,
            ResolutionUnit = 0x0128,
            SoftwareUsed = 0x0131,
            DateTime = 0x0132,
            Artist = 0x013B,
            ImageTitle = 0x0320,
            Copyright = 0x8298,
            ExifExposureTime = 0x829A,
            ExifFNumber = 0x829D,
            ExifISOSpeed = 0x8827,
            ExifDTOrig = 0x9003,
            ExifDTDigitized = 0x9004,
            ExifFocalLength = 0x920A,
            ExifUserComment = 0x9286,
            ExifPixXDim = 0xA002,
            ExifPixYDim = 0xA003
        }
    }
}
