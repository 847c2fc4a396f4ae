/*
 * Lets the user edit a media type and its icon. LoadIcon shows an image picker, reads the chosen
 * file whole into memory, stores it as a Base64 string with the file's name, and notifies the
 * view. DeleteIcon clears both values and notifies again.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model;
using BrilaRix.Runtime;
using Microsoft.Win32;
using System;
using System.IO;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class MediaTypeViewModel : AbstractViewModel
	{
		public virtual MediaType MediaType { get; set; }

        public MediaTypeViewModel()
		{
			// Starts with an empty MediaType so LoadIcon and DeleteIcon always have an object to
			// write into.
			MediaType = new MediaType();
		}

		public MediaTypeViewModel(MediaType mediaType)
		{
			MediaType = mediaType;
		}

		public void LoadIcon()
		{
			OpenFileDialog fileDialog = BuildOpenFileDialog();
            if (fileDialog.ShowDialog() == true)
			{
				Stream stream = fileDialog.OpenFile();
				Byte[] Buffer;
				Buffer = new Byte[stream.Length];
				stream.Read(Buffer, 0, (int)stream.Length);
				// The icon is kept as text: for example, 3 bytes become a 4-character Base64
				// string.
				MediaType.Icon = Convert.ToBase64String(Buffer);
				MediaType.IconName = fileDialog.SafeFileName;
				// MediaType's inner values changed while its reference stayed the same, so all
				// properties are raised as changed to make bindings re-read them.
				this.RaisePropertiesChanged();
			}
		}

        protected OpenFileDialog BuildOpenFileDialog()
        {
            return new OpenFileDialog()
            {
                Filter = @"Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png",
                InitialDirectory = FileManager.Instance.GetOpenPicturesDirectory()
            };
        }

		/// <summary>
		/// Clears the icon data and its name together so they never disagree.
		/// </summary>
		public void DeleteIcon()
		{
			MediaType.Icon = null;
			MediaType.IconName = null;
			this.RaisePropertiesChanged();
		}
	}
}
