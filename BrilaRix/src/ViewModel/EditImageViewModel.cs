/*
 * Lets the user pick an image file and turns it into encoded bytes on the edited image item.
 * OpenFile starts the dialog in the bundled symbols folder when ImgLib is set, or in the pictures
 * directory otherwise. It loads the file, converting WMF through a bitmap, and re-encodes it with
 * the encoder for its extension. Inline items get their original size recorded and are resized
 * using the stored font size. A preview is then generated and the bytes are kept in ImgItem.
 * PrototypeDoc wraps the supplied image store and is listed in IgnoredProperties.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime;

using Microsoft.Win32;

using ImageItem = BrilaRix.Model.LabelNs.ImageItem;
using ControlsResources = BrilaRix.Resources.Localization.Controls.Resources;
using MessagesResources = BrilaRix.Resources.Localization.Messages.Resources;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class EditImageViewModel : AbstractEditObjectViewModel<ImageItem>
  {
    /// <summary>
    /// This value is only passed to SetImageSize, and only for inline items. It may be null.
    /// </summary>
    private float? FontSize;

    public virtual bool ImgLib { get; set; }

    public virtual string FileName { get; set; }

    /// <summary>
    /// Assigned as the last step inside the try block, so a failed load leaves the previous bytes
    /// in place.
    /// </summary>
    public byte[] ImgItem { get; set; }

    public virtual Document PrototypeDoc { get; set; }

    public EditImageViewModel(ImageItem managedObject, Unit unit, Format format, float? fontSize, IDictionary<string, byte[]> imageStore)
      : base(managedObject, unit, format)
    {
      FontSize = fontSize;
      // Defaults to true, so the first dialog opens in the symbols folder.
      ImgLib = true;
      IgnoredProperties.Add("PrototypeDoc");
      PrototypeDoc = new Document
      {
        ImageStore = imageStore
      };
    }

    public void OpenFile()
    {
      var dialog = new OpenFileDialog
      {
        Filter = "Image files (*.png;*.jpg;*.bmp;*.gif;*.jpeg;*.tiff)|*.png;*.jpg;*.bmp;*.gif;*.jpeg;*.tiff",
        InitialDirectory  = FileManager.Instance.GetOpenPicturesDirectory()
      };

      if (ImgLib)
      {
        // Replaces the pictures directory set in the initializer.
        dialog.InitialDirectory  = System.Windows.Forms.Application.StartupPath + @"\Resources\Images\symbols";
      }

      bool? result = dialog.ShowDialog();
      // ShowDialog returns a nullable bool. Cancel or null leaves the item and FileName unchanged.
      if (result == true)
      {
        try
        {
          FileName = dialog.FileName;
          BitmapImage bitmapSource = null;
          // TrimStart drops the leading dot; a file without an extension gives an empty string
          // here.
          string fileExt = Path.GetExtension(dialog.FileName).TrimStart('.');
          // The comparison is done in lower case, so "logo.WMF" also matches. Its fileExt then
          // becomes "bmp", so the encoder and the preview both treat it as a bitmap.
          if (fileExt.ToLower().Equals("wmf"))
          {
            bitmapSource = ImageViewModel.CreateBitmapFromWmf(FileName);
            fileExt = "bmp";
          }
          else
          {
            bitmapSource = new BitmapImage(new System.Uri(FileName));
          }

          byte[] img;
          // The encoder is chosen from the extension, so the stored bytes take the format of the
          // source file, or bmp for WMF.
          BitmapEncoder encoder = ImageViewModel.CreateBitmapEncoder(fileExt);
          encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
          using (MemoryStream ms = new MemoryStream())
          {
            encoder.Save(ms);
            // ToArray copies the encoded bytes out of the stream before the using block disposes
            // it.
            img = ms.ToArray();
          }

          if (ManagedObject.Inline)
          {
            // BitmapSource Height and Width are in device-independent units, not raw pixels.
            ManagedObject.OriginHeight = (float)bitmapSource.Height;
            ManagedObject.OriginWidth = (float)bitmapSource.Width;
            ImageViewModel.SetImageSize(ManagedObject, FontSize, Unit);
          }

          ImageViewModel.GenerateImageForPreview(ManagedObject, bitmapSource, fileExt, img);
          // BlobId is cleared whenever new bytes are produced, after the preview has been
          // generated.
          ManagedObject.BlobId = null;

          // Run temp job cleanup, to start the cleanup watch
          TempFileUtil.GetInstance().StartWatchTempFiles();
          // Run temp job cleanup
          TempFileUtil.GetInstance().CleanupWatchingFiles();
          ImgItem = img;
        }
        catch (System.NotSupportedException)
        {
          FileName = null;
          MessageBoxService.Show(MessagesResources.ImageFormatNotSupported, ControlsResources.ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }
  }
}
