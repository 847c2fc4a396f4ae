/*
 * View model for adding an arched text item: it builds an ArchedTextItem with defaults and exposes
 * its editable settings to the view with change notifications, writing most edits straight into
 * the item. Spacing and the radius-to-font-size ratio each have a text twin that is parsed with
 * the invariant culture and kept in step with its numeric value. A preview is made by rendering
 * the curved text to bytes. Those bytes are re-encoded and capped at 600 pixels per side, then
 * stored both in ImgItem and as a base64 data URI in the item's Src. The font list is read from
 * the installed system font families when the view model is built.
 */
namespace BrilaRix.ViewModel {
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Windows;

using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using Font = System.Drawing.Font;
using BrilaRix.Infrastructure;

[POCOViewModel]
public partial class ArchedTextViewModel : AbstractAddObjectViewModel<ArchedTextItem>, INotifyPropertyChanged {

    /// <summary>
    /// The field target keeps the event's backing delegate, and with it every subscriber, out of
    /// binary serialization of this object.
    /// </summary>
    [field:NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisePropertyChanged(string propertyName) {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private int _startAngle;
    public virtual int StartAngle {
        get { return this._startAngle; }
        set {
            if (this._startAngle == value) return;
            this._startAngle = value;
            RaisePropertyChanged("StartAngle");
        }
    }

    private TextStyle _textStyle;
    public virtual TextStyle TextStyle {
        get { return this._textStyle; }
        set {
            // The casts force a reference comparison, so assigning a different TextStyle instance
            // with equal contents still raises the notification.
            if ((object)this._textStyle == (object)value) return;
            this._textStyle = value;
            RaisePropertyChanged("TextStyle");
        }
    }

    private System.Windows.Media.Color _textColor;
    public virtual System.Windows.Media.Color TextColor {
        get { return this._textColor; }
        set {
            // Color is a struct, so this compares the channel values, and re-assigning the same
            // color raises nothing.
            if (System.Windows.Media.Color.Equals(this._textColor, value)) return;
            this._textColor = value;
            RaisePropertyChanged("TextColor");
        }
    }

    private List<string> _availableFonts;
    public virtual List<string> AvailableFonts {
        get { return this._availableFonts; }
        set {
            if ((object)this._availableFonts == (object)value) return;
            this._availableFonts = value;
            RaisePropertyChanged("AvailableFonts");
        }
    }
    private bool _isColorEditVisible;
    public bool IsColorEditVisible {
        get => _isColorEditVisible;
        set {
            if (_isColorEditVisible != value) {
                _isColorEditVisible = value;
                // IsColorButtonVisible is derived from this flag and has no setter of its own, so
                // it must be announced here or bindings to it would go stale.
                OnPropertyChanged(nameof(IsColorEditVisible));
                OnPropertyChanged(nameof(IsColorButtonVisible));
            }
        }
    }
    public bool IsColorButtonVisible => !IsColorEditVisible;
    public System.Windows.Input.ICommand ShowColorEditCommand { get; }


    private string _spacingInput;
    public string SpacingInput {
        get { return _spacingInput; }
        set {
            // Ordinal comparison stops the echo from the Spacing setter from re-raising when the
            // text has not changed.
            if (string.Equals(_spacingInput, value, StringComparison.Ordinal)) return;
            _spacingInput = value;
            RaisePropertyChanged(nameof(SpacingInput));
            // Text that fails to parse, such as "1,5" or an empty box, is still kept as typed for
            // the view, but the item keeps its last good spacing.
            if (float.TryParse(_spacingInput, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float result)) {
                ManagedObject.Spacing = result;
                RaisePropertyChanged(nameof(Spacing));
            }
        }
    }
    public float Spacing {
        get { return ManagedObject.Spacing; }
        set {
            if (Spacing == value) return;
            // The 0.0001 tolerance treats tiny float differences as no change. Example: setting
            // 1.5 writes 1.5, then SpacingInput becomes "1.5", which parses back to the same 1.5.
            if (Math.Abs(ManagedObject.Spacing - value) > 0.0001f) {
                ManagedObject.Spacing = value;
                RaisePropertyChanged(nameof(Spacing));
                SpacingInput = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    private string _radiusToFontSizeRatioInput;
    public string RadiusToFontSizeRatioInput {
        get { return _radiusToFontSizeRatioInput; }
        set {
            if (string.Equals(_radiusToFontSizeRatioInput, value, StringComparison.Ordinal)) return;
            _radiusToFontSizeRatioInput = value;
            RaisePropertyChanged(nameof(RadiusToFontSizeRatioInput));
            if (float.TryParse(_radiusToFontSizeRatioInput, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float result)) {
                ManagedObject.RadiusToFontSizeRatio = result;
                RaisePropertyChanged(nameof(RadiusToFontSizeRatio));
            }
        }
    }
    public float RadiusToFontSizeRatio {
        get { return ManagedObject.RadiusToFontSizeRatio; }
        set {
            // Unlike Spacing, this uses exact float equality with no tolerance.
            if (RadiusToFontSizeRatio == value) return;
            ManagedObject.RadiusToFontSizeRatio = value;
            RaisePropertyChanged(nameof(RadiusToFontSizeRatio));
            // The text twin's setter parses this string and writes the same value back to the
            // item, which raises the numeric property once more.
            RadiusToFontSizeRatioInput = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    private byte[] _previewImage;
    public byte[] PreviewImage {
        get => _previewImage;
        set {
            // Compares array references, not contents, so a new array with the same bytes still
            // notifies.
            if (_previewImage != value) {
                _previewImage = value;
                OnPropertyChanged(nameof(PreviewImage));
            }
        }
    }

    private byte[] _imgItem;
    public byte[] ImgItem {
        get { return _imgItem; }
        set {
            // No equality check, so every assignment notifies even when the same array is set
            // again.
            _imgItem = value;
            OnPropertyChanged(nameof(ImgItem));
        }
    }

    private Document _prototypeDoc;
    public virtual Document PrototypeDoc {
        get { return this._prototypeDoc; }
        set {
            if ((object)this._prototypeDoc == (object)value) return;
            this._prototypeDoc = value;
            RaisePropertyChanged("PrototypeDoc");
        }
    }

    public void UpdatePreviewImage() {
        int width = 300;
        int height = 300;
        // The centre point of a 300 by 300 canvas, here (150, 150), is passed as the origin of the
        // arc.
        byte[] imageBytes = DrawCurvedTextAsBytes(new System.Drawing.Point(width / 2, height / 2)); ;
            // Any failure while decoding or re-encoding is caught and dropped, leaving ImgItem and
            // the item's Src at their previous values.
            try {
                GenerateImageForPreview(this.ManagedObject, "png", imageBytes);
            }
            catch (Exception) {
            }

    }

    public void GenerateImageForPreview(ArchedTextItem managedObject, string extension, byte[] byteArray) {
        float maxImgSize = 600;
        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        // OnLoad reads the whole stream during EndInit, and Freeze makes the bitmap immutable, so
        // the image no longer depends on the MemoryStream afterwards.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.StreamSource = new MemoryStream(byteArray);
        bitmapImage.EndInit();
        bitmapImage.Freeze();
        if (bitmapImage.PixelWidth > maxImgSize || bitmapImage.PixelHeight > maxImgSize) {
            // Keeps the aspect ratio by using the smaller scale. Example: 1200x800 gives min(0.5,
            // 0.75) = 0.5, so the result is 600x400 with both scale factors 0.5.
            float resizeRatio = Math.Min(maxImgSize / bitmapImage.PixelWidth, maxImgSize / bitmapImage.PixelHeight);
            float resizeWidth = resizeRatio * bitmapImage.PixelWidth;
            float resizeHeight = resizeRatio * bitmapImage.PixelHeight;
            TransformedBitmap scaleBitmap = new TransformedBitmap(bitmapImage, new ScaleTransform(resizeWidth / bitmapImage.PixelWidth, resizeHeight / bitmapImage.PixelHeight));
            byte[] resizeBitmapImgs;
            BitmapEncoder encoder = CreateBitmapEncoder(extension);
            encoder.Frames.Add(BitmapFrame.Create(scaleBitmap));
            using (MemoryStream stream = new MemoryStream()) {
                encoder.Save(stream);
                resizeBitmapImgs = stream.ToArray();
            }
            ImgItem = resizeBitmapImgs;
            // The extension goes into the MIME type unchanged, so "png" yields
            // "data:image/png;base64,".
            managedObject.Src = "data:image/" + extension + ";base64," + Convert.ToBase64String(resizeBitmapImgs);
        }
        else {
            byte[] bitmapImages;
            // Determine the encoder
            BitmapEncoder encoder = CreateBitmapEncoder(extension);
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            using (MemoryStream stream = new MemoryStream()) {
                encoder.Save(stream);
                bitmapImages = stream.ToArray();
            }
            ImgItem = bitmapImages;
            managedObject.Src = "data:image/" + extension + ";base64," + Convert.ToBase64String(bitmapImages);
        }
    }

    public static BitmapEncoder CreateBitmapEncoder(string extension) {
        BitmapEncoder encoder;
        // Matching ignores case. Anything that is not a JPEG or BMP name, including an empty
        // string, gets a PNG encoder, and a null extension throws when ToLower is called.
        if ("jpg".Equals(extension.ToLower()) || "jpeg".Equals(extension.ToLower())) {
            encoder = new JpegBitmapEncoder();
        }
        else if ("bmp".Equals(extension.ToLower()) || "dib".Equals(extension.ToLower())) {
            encoder = new BmpBitmapEncoder();
        }
        else {
            encoder = new PngBitmapEncoder();
        }
        return encoder;
    }

    public ArchedTextViewModel(Unit unit, Format format, EditLockMode editLockMode, IDictionary<string, byte[]> imageStore) : base(unit, format, editLockMode) {
        initBorder("solid", System.Windows.Media.Colors.Black, 1, "Arial");

        // The same TextStyle instance is shared with the item created below, so changes made to
        // its members are seen by both.
        this.TextStyle = new TextStyle();
        this.PrototypeDoc = new Document { ImageStore = imageStore };
        // PrototypeDoc is added to IgnoredProperties, which the base class keeps.
        this.IgnoredProperties.Add("PrototypeDoc");

        // This sets the field directly, so no notification is raised during construction.
        _isColorEditVisible = true;


        this.ManagedObject = new ArchedTextItem {
            TextStyle = this.TextStyle,
            Spacing = 1,
            RadiusToFontSizeRatio = 2f,
            Text = "Arched Text",
            Font = "Tahoma",
            StartAngle = this.StartAngle,
            TextColor = Colors.Black,
            InvertText = false,
            OriginHeight = 1.2f,
            OriginWidth = 1.2f,
            Height = 1.2f,
            Width =  1.2f,
            Style = new Model.Style { BackgroundColor = "" }
        };
        // These run after ManagedObject exists because their setters parse the text and write it
        // back into the item. The defaults produce the texts "1" and "2".
        SpacingInput = ManagedObject.Spacing.ToString(System.Globalization.CultureInfo.InvariantCulture);
        RadiusToFontSizeRatioInput = ManagedObject.RadiusToFontSizeRatio.ToString(System.Globalization.CultureInfo.InvariantCulture);
        ShowColorEditCommand = new RelayCommand(() => ToggleColorEditVisibility(), null);
        this.LoadAvailableFonts();
    }

    public void ToggleColorEditVisibility() {
        IsColorEditVisible = !IsColorEditVisible;
    }
    private void initBorder(string stroke, System.Windows.Media.Color color, int startAngle, string font) {
        this.ManagedObject.StartAngle = startAngle;
        this.ManagedObject.Font = font;
    }

    private void LoadAvailableFonts() {
        // Each entry is a font family's Source string, listed in the order the system enumeration
        // returns them.
        this.AvailableFonts = System.Windows.Media.Fonts.SystemFontFamilies.Select(f => f.Source).ToList();
    }
    protected void OnPropertyChanged(string propertyName) {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private System.Drawing.Color ConvertToDrawingColor(System.Windows.Media.Color color) {
        return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    private IEnumerable<float> GetCharacterWidths(Graphics graphics, string text, Font font) {
        // The space is measured with GenericDefault because the typographic format does not count
        // trailing spaces, which would give a lone space almost no width.
        float spaceLength = graphics.MeasureString(" ", font, System.Drawing.Point.Empty, StringFormat.GenericDefault).Width;  // Width of a space character

        // Select is lazy, so the Graphics and Font must still be usable when the caller enumerates
        // the widths.
        return text.Select(c => {
            if (c == ' ') {
                return spaceLength;
            }
            return graphics.MeasureString(c.ToString(), font, System.Drawing.Point.Empty, StringFormat.GenericTypographic).Width;
        });
    }
}

}
