/*
 * Carries one embedded image: integer Id, file name, raw bytes, a type string and a string UID,
 * with no checks or behaviour.
 */
using System;

namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class ImageMetadata
    {
        public int Id
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public Byte[] ImageData
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string UID
        {
            get;
            set;
        }
    }
}
