// Stand-in for the Tesseract OCR wrapper's Pix, an image loaded for recognition (this is not the
// real library). It only checks that the image file exists and keeps its path; there is no image
// library behind it.
using System;
using System.IO;

namespace Tesseract
{
    public sealed class Pix : IDisposable
    {
        private Pix(string path)
        {
            Path = path;
        }

        /// <summary>The file the image was loaded from.</summary>
        public string Path { get; }

        public static Pix LoadFromFile(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }
            if (!File.Exists(filename))
            {
                throw new IOException($"Failed to load image '{filename}': the file does not exist.");
            }
            return new Pix(filename);
        }

        public void Dispose()
        {
        }
    }
}
