/*
 * Builds ImageMetadata for legacy Image records by reading each image's bytes out of a zip archive
 * and deriving a type string. The list overload passes each record, with the same archive, to the
 * single-image method. That method finds the archive entry whose file name matches, copies its
 * decompressed content into memory, and attaches a type from ConvertImageType. The class is a
 * lazily created singleton with no other state.
 */
namespace BrilaRix.Runtime.Legacy.Metadata
{
    using Ionic.Zip;
    using DbBootstrap.Migration.Model;
    using BrilaRix.Runtime.Legacy.Metadata.Model;
    using BrilaRix.Runtime.Legacy.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    public class LegacyImageMetadataBuilder
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacyImageMetadataBuilder _instance;

        private LegacyImageMetadataBuilder()
        {
        }

        public static LegacyImageMetadataBuilder Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    if (_instance == null)
                        _instance = new LegacyImageMetadataBuilder();
                }

                return _instance;
            }
        }

        public List<ImageMetadata> BuildMetadataForImages(List<Image> legacyImages, ZipFile zipArchive)
        {
            var result = new List<ImageMetadata>();
            // Null or empty input gives an empty list.
            if (legacyImages != null && legacyImages.Any())
            {
                result.AddRange(legacyImages.Select(image => BuildMetadataForImage(image, zipArchive)));
            }
            return result;
        }

        public ImageMetadata BuildMetadataForImage(Image image, ZipFile zipArchive)
        {
            // Last takes the final entry whose file name matches exactly and case-sensitively, so
            // among duplicates the later one wins; Last throws if no entry matches.
            var rec = zipArchive.Entries.Last(x => x.FileName.Equals(image.FileName));
            using (var imgStream = new MemoryStream())
            using (var zipStream = rec.OpenReader())
            {
                // The whole entry is buffered so ToArray can hand back an independent byte array
                // after both streams are disposed.
                zipStream.CopyTo(imgStream);
                return new ImageMetadata
                {
                    Id = image.Id,
                    FileName = image.FileName,
                    ImageData = imgStream.ToArray(),
                    Type = ConvertImageType(image)
                };
            }
        }

        protected string ConvertImageType(Image image)
        {
            string result = null;
            switch (image.Type)
            {
                case 1:
                    result = "bmp";
                    break;
                case 2:
                    result = "gif";
                    break;
                case 3:
                    result = "jpg";
                    break;
                case 10:
                    result = "wmf";
                    break;
            }

            // Any other code falls back to the file extension without its dot, so type 7 with
            // "logo.png" gives "png"; with no extension the result stays null.
            if (String.IsNullOrEmpty(result))
            {
                var extension = Path.GetExtension(image.FileName);
                if (!String.IsNullOrEmpty(extension))
                    result = extension.Substring(1);
            }
            return result;
        }
    }
}
