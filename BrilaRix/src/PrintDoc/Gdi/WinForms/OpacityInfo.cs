/*
 * Carries one opacity layer from GraphicsCanvas.PushOpacity to the matching Pop, which draws the
 * layer bitmap into the parent Graphics at the stored opacity and block size and then disposes
 * this object. Dispose frees the bitmap and its Graphics and clears all references.
 */
using System;
using System.Drawing;
using BrilaRix.Model;
using Size = System.Windows.Size;

namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    internal class OpacityInfo : IDisposable
    {
        public Graphics ParentGraphics { get; set; }
        public Graphics Graphics { get; set; }
        public Bitmap Bitmap { get; set; }
        public float Opacity { get; set; }
        public Model.Size BlockSize { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }
            if (Bitmap != null)
            {
                Bitmap.Dispose();
                Bitmap = null;
            }
            //NOTE: We must not dispose ParentGraphics because it is not resource of this block
            ParentGraphics = null;
            BlockSize = null;
        }

        #endregion
    }
}
