/*
 * Runs a pipe-marker label wizard: WizardPipemarkerViewModel keeps the user's choices in a
 * PipemarkerSelection and, through IDataGenerator, turns them into document labels. The category,
 * language, legend, format, arrow and image handlers update that selection and then call
 * refreshLabelParts. refreshLabelParts rebuilds the ordered list of text and image parts that
 * forms the preview. Adding or removing a category edits the shared EMContext pipe-marker data and
 * saves it at once. FillWithContent later reads only the finished LabelParts, stores each distinct
 * image once in the document and emits one label per requested copy.
 */
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using BrilaRix.CommonUtils;
using BrilaRix.Converters;
using BrilaRix.Model.Wizard;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;

    /// <summary>
    /// Instances come from ViewModelSource.Create, as in EditDefenitions, so the generated subclass
    /// supplies services and change notification for the virtual properties; a plain new would
    /// leave the service getters returning null.
    /// </summary>
    [POCOViewModel]
    public class WizardPipemarkerViewModel : AbstractViewModel, IDataGenerator
    {
        /// <summary>
        /// The generated POCO subclass replaces this getter body and returns the dialog service
        /// registered under the key; the same holds for the two service properties below.
        /// </summary>
        [ServiceProperty(Key = "SearchDialogService")]
        protected virtual IDialogService SearchDialogService
        {
            get { return null; }
        }

        [ServiceProperty(Key = "EditDefinitionsDialogService")]
        protected virtual IDialogService EditDefinitionsDialogService
        {
            get { return null; }
        }

        [ServiceProperty(Key = "AddCategoryDialogService")]
        protected virtual IDialogService AddCategoryDialogService
        {
            get { return null; }
        }

        /// <summary>
        /// Shared pipe-marker data taken from EMContext at construction; categories added or
        /// removed here change that shared object before it is saved.
        /// </summary>
        public virtual Pipemarker PipemarkerInfo { get; set; }

        /// <summary>
        /// Search text edited by the search dialog, which receives this view model itself; null
        /// means no search is run.
        /// </summary>
        public virtual string SearchInfo { get; set; }

        /// <summary>
        /// Filled from PipemarkerSelection's flow constants, so a chosen value compares equal to
        /// FLOW_LEFT and the others in refreshLabelParts and getArrowImageFile.
        /// </summary>
        public virtual List<string> FlowInfo { get; set; }

        public virtual List<string> ArrowStyle { get; set; }

        /// <summary>
        /// Current wizard state; several handlers replace it with a shallow clone so the property
        /// holds a new reference and its change is raised again, while the lists inside stay
        /// shared.
        /// </summary>
        public virtual PipemarkerSelection PipemarkerDefinitions { get; set; }


        /// <summary>
        /// Kept as fields because dialog results are recognized by reference: ShowDialog returns
        /// one of the commands passed in, and SearchLabels and EditDefenitions compare the result
        /// against these instances.
        /// </summary>
        readonly UICommand okCommand = new UICommand { Caption = Controls.OK, IsCancel = false, IsDefault = true };
        readonly UICommand cancelCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = Controls.Cancel, IsCancel = true, IsDefault = false };

        EMContext _emContext = EMContext.Instance;

        /// <summary>
        /// Requires the stored pipe marker to have at least one category and one language, since
        /// index 0 of each is read here and in the PipemarkerSelection constructor; LabelParts
        /// stays null until a handler calls refreshLabelParts.
        /// </summary>
        public WizardPipemarkerViewModel()
        {
            PipemarkerInfo = _emContext.Pipemarker;

            FlowInfo = new List<string>(new[] {
                PipemarkerSelection.FLOW_LEFT,
                PipemarkerSelection.FLOW_RIGHT,
                PipemarkerSelection.FLOW_BOTH
            });

            ArrowStyle = new List<string>(new[] {
                PipemarkerSelection.ARROW_STYLE_REGULAR,
                PipemarkerSelection.ARROW_STYLE_CHEVRON,
                PipemarkerSelection.ARROW_STYLE_DOUBLE_CHEVRON
            });

            PipemarkerDefinitions = new PipemarkerSelection(PipemarkerInfo);
            // Setting the category here does not fill Legends; only UpdateLegends does that,
            // through PipemarkerCategoryChanged or PipemarkerLanguageChanged.
            PipemarkerDefinitions.CurrentCategory = PipemarkerInfo.Categories[0];
        }

        public void AddCategoryDialog()
        { 
            var viewModel = ViewModelSource.Create(() => new AddCategoryViewModel());

            // The OK button has an empty action; its CanExecute keeps it disabled while the
            // dialog's view model reports validation errors, so an invalid category cannot be
            // confirmed.
            UICommand okCloseCommand = new UICommand
            {
              Caption = Controls.OK,
              Command = new DelegateCommand<CancelEventArgs>((x) => { }, (x) => !viewModel.HasErrors),
              IsCancel = false,
              IsDefault = true,
            };

            var commands = new List<UICommand> { okCloseCommand, cancelCommand };
            var result = AddCategoryDialogService.ShowDialog(commands, Controls.Category, viewModel);
            // A reference comparison with the local OK command tells confirmation apart from
            // cancelling or closing the dialog.
            if (result == okCloseCommand)
            {
                // The category is added and saved before it is selected, so the selection always
                // points at an entry already in the list.
                _emContext.Pipemarker.Categories.Add(viewModel.Category);
                _emContext.SavePipemarker();
                PipemarkerDefinitions.CurrentCategory = viewModel.Category;
            }
        }

        public void RemoveCategory()
        {
            // Nothing happens without a selected category; its name goes into the confirmation
            // text.
            if (PipemarkerDefinitions.CurrentCategory != null)
            {
                if (MessageBoxService.Show(string.Format(Resources.Localization.Messages.Resources.DeleteCriterion, PipemarkerDefinitions.CurrentCategory.Name), Controls.Delete, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Removal edits the shared list and saves at once; the selection is then
                    // cleared, which makes UpdateLegends return early until another category is
                    // chosen.
                    _emContext.Pipemarker.Categories.Remove(PipemarkerDefinitions.CurrentCategory);
                    _emContext.SavePipemarker();
                    PipemarkerDefinitions.CurrentCategory = null;
                }
            }
        }

        public void PipemarkerCategoryChanged()
        {
            UpdateLegends();
        }

        /// <summary>
        /// Collects, from every label of the current category, the legends whose Language string
        /// equals the current language's name, then rebuilds the preview. Labels with null Legends
        /// are skipped. Example: two labels each holding an English and a Spanish legend, with
        /// English selected, yield the two English legends. A fresh list is assigned, so the
        /// setter's reference check does not suppress the notification.
        /// </summary>
        private void UpdateLegends() {
            // Both selections are needed; with either one null, the legends and parts are left as
            // they were.
            if (PipemarkerDefinitions.CurrentCategory == null || PipemarkerDefinitions.CurrentLanguage == null) return;

            List<Legend> legends = new List<Legend>();

            foreach (Model.Wizard.Label label in PipemarkerDefinitions.CurrentCategory.Labels)
            {
                if (label.Legends != null)
                {
                    foreach (Legend legend in label.Legends)
                    {
                        if (legend.Language.Equals(PipemarkerDefinitions.CurrentLanguage.Name))
                        {
                            legends.Add(legend);
                        }
                    }
                }
            }
            PipemarkerDefinitions.Legends = legends;
            refreshLabelParts();
        }

        public void PipemarkerLanguageChanged()
        {
            UpdateLegends();
        }

        public void PipemarkerFlowChanged()
        {
            refreshLabelParts();
        }

        public void PipemarkerFormatChanged(int FormatType)
        {
            // FormatType is stored before the refresh because refreshLabelParts reads it to decide
            // where arrows go.
            PipemarkerDefinitions.FormatType = FormatType;
            refreshLabelParts();
        }

        /// <summary>
        /// Edits a copy in a second wizard view model. The copy is a shallow clone, so scalar
        /// choices such as FormatType revert on cancel, while lists like Legends and LabelParts are
        /// shared with the original. On OK the edited copy replaces the current selection and the
        /// parts are rebuilt from it.
        /// </summary>
        public void EditDefenitions()
        {
            var commands = new List<UICommand> { okCommand, cancelCommand };
            // The new view model's constructor builds its own default selection from EMContext,
            // which the clone on the next line overwrites.
            var viewModel = ViewModelSource.Create(() => new WizardPipemarkerViewModel());
            viewModel.PipemarkerDefinitions = PipemarkerDefinitions.Clone();
            var result = EditDefinitionsDialogService.ShowDialog(commands, Controls.Edit, viewModel);
            if (result != okCommand) return;
            PipemarkerDefinitions = viewModel.PipemarkerDefinitions;
            refreshLabelParts();
        }

        /// <summary>
        /// Requires a CurrentLegend; copying its Text into LegendText is what lets
        /// refreshLabelParts produce any parts at all.
        /// </summary>
        public void SelectLegend()
        {
            PipemarkerDefinitions.LegendText = PipemarkerDefinitions.CurrentLegend.Text;
            refreshLabelParts();
        }
        
        /// <summary>
        /// The search is case-insensitive and looks only at legends in the current language,
        /// visiting categories, labels and legends in list order. The first match becomes the
        /// current category and legend, and the found flag ends all three loops. Example: searching
        /// "water" selects the first legend containing WATER, Water or water. No match leaves the
        /// selection unchanged.
        /// </summary>
        public void SearchLabels()
        {
            var commands = new List<UICommand> { okCommand, cancelCommand };
            var result = SearchDialogService.ShowDialog(commands, Controls.SearchCategory, this);
            if (result != okCommand) return;

            if (SearchInfo == null)
                return;
            
            bool found = false;
            foreach(Category category in PipemarkerInfo.Categories)
            {
                // Null categories, labels and legends are skipped rather than stopping the search.
                if (category == null) continue;
                foreach (Model.Wizard.Label label in category.Labels)
                {
                    if (label == null || label.Legends == null)
                        continue;
                    foreach (Legend legend in label.Legends)
                    {
                        if (legend == null) continue;

                        // Needs a CurrentLanguage, since its Name is read for every legend whose
                        // text matches.
                        if (legend.Text.ToLower().Contains(SearchInfo.ToLower()) && legend.Language.Equals(PipemarkerDefinitions.CurrentLanguage.Name))
                        {
                            found = true;

                            PipemarkerDefinitions.CurrentCategory = category;
                            PipemarkerDefinitions.CurrentLegend = legend;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                if (found)
                    break;
            }
        }

        /// <summary>
        /// Only the reference changes here: cloning swaps in a new object so a change is raised for
        /// PipemarkerDefinitions, and the parts are rebuilt from its current ArrowStyle.
        /// </summary>
        public void ArrowStyleChanged()
        {
            PipemarkerDefinitions = PipemarkerDefinitions.Clone();
            refreshLabelParts();
        }
        
        /// <summary>
        /// Only a confirmed choice changes anything; the path is stored, the selection is replaced
        /// by a clone, and the parts are rebuilt so the image is placed according to ImageFlow.
        /// </summary>
        public void OpenFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Image files (*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff)|*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff";
            fileDialog.InitialDirectory = GetImportImagesDirectory();
            bool? result = fileDialog.ShowDialog();
            if (result == true)
            {
                PipemarkerDefinitions.ImagePath = fileDialog.FileName;
                PipemarkerDefinitions = PipemarkerDefinitions.Clone();
                refreshLabelParts();
            }
        }

        /// <summary>
        /// Uses the configured images folder when it is set and otherwise the user's Pictures
        /// folder.
        /// </summary>
        protected string GetImportImagesDirectory()
        {
            if (!string.IsNullOrEmpty(Properties.Settings.Default.ImagesFolder))
                return Properties.Settings.Default.ImagesFolder;

            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        /// <summary>
        /// Rebuilds the preview as an ordered list of parts, type 1 being the legend text and type
        /// 2 an image path. FormatType 2 and 4 put the arrow first, and 3 and 4 put it last. The
        /// user's image goes left of the text for ImageFlow Left or Both and right of it for Right
        /// or Both. Example: FormatType 4 with an image and ImageFlow Both gives arrow, image,
        /// text, image, arrow. Without LegendText the new list is empty.
        /// </summary>
        private void refreshLabelParts()
        {
            List<LabelPart> parts = new List<LabelPart>();
            if (PipemarkerDefinitions.LegendText != null)
            {
                if (PipemarkerDefinitions.FormatType == 2 || PipemarkerDefinitions.FormatType == 4)
                {
                    addImageLabelPart(parts);
                }

                if (PipemarkerDefinitions.ImagePath != null)
                {
                    if (PipemarkerDefinitions.ImageFlow == PipemarkerSelection.FLOW_LEFT || PipemarkerDefinitions.ImageFlow == PipemarkerSelection.FLOW_BOTH)
                    {
                        // The false flag marks a file on disk, so getImageBlob reads it with
                        // File.ReadAllBytes rather than decoding it as a pack resource.
                        parts.Add(new LabelPart(2, PipemarkerDefinitions.ImagePath, false));
                    }
                }

                parts.Add(new LabelPart(1, PipemarkerDefinitions.LegendText));

                if (PipemarkerDefinitions.ImagePath != null)
                {
                    if (PipemarkerDefinitions.ImageFlow == PipemarkerSelection.FLOW_RIGHT || PipemarkerDefinitions.ImageFlow == PipemarkerSelection.FLOW_BOTH)
                    {
                        parts.Add(new LabelPart(2, PipemarkerDefinitions.ImagePath, false));
                    }
                }

                if (PipemarkerDefinitions.FormatType == 3 || PipemarkerDefinitions.FormatType == 4)
                {
                    addImageLabelPart(parts);
                }
            }
            PipemarkerDefinitions.LabelParts = parts;
        }

        /// <summary>
        /// The arrow file follows Flow and ArrowStyle, not ImageFlow; it is a pack URI, and
        /// getArrowImageFile gives null when no style and flow pair matches.
        /// </summary>
        private void addImageLabelPart(List<LabelPart> parts)
        {
            string imagePath = PipemarkerSelection.getArrowImageFile(PipemarkerDefinitions);
            parts.Add(new LabelPart(2, imagePath));
        }

        /// <summary>
        /// Reads only LabelParts, so the preview must already have been refreshed; the document is
        /// changed in place and also returned.
        /// </summary>
        public Document FillWithContent(Document document)
        {
            document.Labels = GenerateLabels(document);
            return document;
        }

        /// <summary>
        /// Disk files are read as raw bytes; resource images are decoded from the absolute pack
        /// URI, converted to a System.Drawing bitmap and re-encoded as BMP into memory.
        /// </summary>
        private byte[] getImageBlob(string fileName, bool fromResource)
        {
           
            byte[] buffer = null;

            if (!fromResource)
            {
                buffer = File.ReadAllBytes(fileName);
            } else
            {
                var bmpimge = PipemarkerImageConverter.BitmapImage2Bitmap(new BitmapImage(new Uri(fileName, UriKind.Absolute)));
                using (MemoryStream ms = new MemoryStream())
                {
                    bmpimge.Save(ms, ImageFormat.Bmp);
                    buffer = ms.GetBuffer();
                }
            }
            return buffer;
        }

        /// <summary>
        /// Each image starts at one unit in every dimension; MinimumSize then raises the width and
        /// height to the needed floors.
        /// </summary>
        private static ImageItem GenerateImageItem(string uid) {
            ImageItem content = new ImageItem {BlobId = uid, Inline = true};
            content.Width = 1.0f;
            content.Height = 1.0f;
            content.OriginWidth = 1.0f;
            content.OriginHeight = 1.0f;
            return content;
        }
        
        /// <summary>
        /// Raises width and height to floors and never lowers them. Normally the height floor is
        /// 1.2 when twoInches is set and 2.4 otherwise, with the width floor twice that. For the
        /// fixed long legends the floors are a width of 2 and a height of 1. Example: starting from
        /// 1 by 1, twoInches gives 2.4 by 1.2, otherwise 4.8 by 2.4, and the long case 2 by 1.
        /// </summary>
        private ImageItem MinimumSize(ImageItem image, bool twoInches, bool isPipemarkerToLong) {
            if(!isPipemarkerToLong) {
              float multiplier =  (float)(twoInches ? 1.2 : 2.4);
              float checkSize = 2 * multiplier;
              image.Width = image.Width < checkSize ? checkSize : image.Width;
              image.Height = image.Height < multiplier ? multiplier : image.Height;
              return image;
            } else {
              float multiplier = 1;
              float checkSize = 2 * multiplier;
              image.Width = image.Width < checkSize ? checkSize : image.Width;
              image.Height = image.Height < multiplier ? multiplier : image.Height;
              return image;
            }
        } 

        /// <summary>
        /// Decides from the first text part only: true when its raw value has 14 or more
        /// characters, counted before the padding added in GenerateLabels. Example: a 13-character
        /// legend gives false and a 14-character one true. Null parts or no text part give false.
        /// </summary>
        private bool TextLengthSearch(List<LabelPart> parts)
        {
            if (parts == null)
                return false;
            foreach (LabelPart part in parts)
            {
                switch (part.Type)
                {
                    case 1:
                       return part.Value.Length >= 14 ? true : false;
                }
            }
            return false;
        }

        /// <summary>
        /// Also looks only at the first text part, returning true when it exactly equals one of
        /// three fixed long legend strings, case and accents included; any other text, or no text
        /// part, gives false.
        /// </summary>
        private bool PipemarkerLengthBoundary(Document document) {
            for(int i = 0; i < PipemarkerDefinitions.LabelParts.Count; i++) {
                LabelPart part = PipemarkerDefinitions.LabelParts[i];
                switch (part.Type)
                {
                    case 1:
                        string legendText = part.Value;
                        if(legendText == "ASPERSORES AUTOMÁTICOS DE EXTINCIÓN DEL FUEGO" || legendText == "PROTECCIÓN CONTRA INCENDIOS POR ASPERSIÓN" || legendText == "AGUA PARA LA PROTECCIÓN CONTRA INCENDIOS" ) {
                            return true;
                        } else {
                            return false;
                        }
                }
            }
            return false;
        }
        
        /// <summary>
        /// For each copy, builds one label holding one paragraph, with the parts in preview order
        /// followed by a trailing two-space text. Images are added to the document before the loop,
        /// so every copy refers to the same blob ids. Zero copies or no parts yield an empty list.
        /// </summary>
        private List<Model.Label> GenerateLabels(Document document) 
        {
            List<Model.Label> labels = new List<Model.Label>();
            // Set on every call, before the parts check, so the document's format changes even
            // when no labels are produced.
            document.Format.DynamicHeight = true;
            bool textLengthSearchRes = TextLengthSearch(PipemarkerDefinitions.LabelParts);
            if (PipemarkerDefinitions.LabelParts != null && PipemarkerDefinitions.LabelParts.Count > 0)
            {
                // Maps each image path to its blob id, so a path used twice (as with ImageFlow
                // Both) or across copies is stored in the document once.
                Dictionary<string, string> imageBlobIds = new Dictionary<string, string>();
                foreach(LabelPart part in PipemarkerDefinitions.LabelParts)
                {
                    if (part.Type == 2 && !imageBlobIds.ContainsKey(part.Value))
                    {
                       imageBlobIds[part.Value] = DocumentUtil.GetInstance().AddImage(document, getImageBlob(part.Value, part.FromResource));
                    }
                }
                
                for (int i = 0; i < PipemarkerDefinitions.Copies; i++)
                {
                    Paragraph content = new Paragraph() {Content = new List<ContentItem>()};
                    // The result depends only on LabelParts, so it is the same for every copy.
                    bool PipemarkerLenghtBoundaryRes = PipemarkerLengthBoundary(document);
                    foreach (LabelPart part in PipemarkerDefinitions.LabelParts)
                    {
		                switch (part.Type)
                        {
                            case 1:
                                // The legend is padded with two spaces on each side; both length
                                // checks use the unpadded value.
                                string text = "  " + part.Value  + "  ";
                                // The font size is set on the document's shared format, not on the
                                // text part: the fixed long legends get 60, other legends of 14 or
                                // more characters get 72, and shorter ones keep the current size.
                                if(!PipemarkerLenghtBoundaryRes) {
                                    document.Format.Decoration.Font.Size = textLengthSearchRes ? 72f : document.Format.Decoration.Font.Size;
                                } else {
                                    document.Format.Decoration.Font.Size = 60f;
                                }
                                TextPart path = new TextPart {Text = text};
                                content.Content.Add(path);
                                
                                break;
                            case 2:
                                ImageItem imageContent = GenerateImageItem(imageBlobIds[part.Value]);
                                // Images take the smaller floors when the document name contains
                                // T200 or the legend has 14 or more characters; for the fixed long
                                // legends, MinimumSize applies its own floors instead.
                                bool isSmallerThanTwoInches = document.Name.Contains("T200") ? true : false;
                                isSmallerThanTwoInches = textLengthSearchRes ? true : isSmallerThanTwoInches;
                                imageContent = MinimumSize(imageContent, isSmallerThanTwoInches, PipemarkerLenghtBoundaryRes);
                                content.Content.Add(imageContent);
                                break;
                        }
                    }
                    TextPart textPath = new TextPart {Text = "  "};
                    content.Content.Add(textPath);
                    labels.Add(new Model.Label {InlineContent = new List<ContentItem> {content}});
                }
            }
            return labels;
        }
    }

    /// <summary>
    /// Holds every wizard choice and raises PropertyChanged itself; each setter returns early when
    /// the value is unchanged, comparing objects by reference and strings ordinally, so only real
    /// changes reach listeners.
    /// </summary>
    public class PipemarkerSelection : ICloneable, INotifyPropertyChanged {

        /// <summary>
        /// Pack URIs of the nine arrow bitmaps, one for each style and direction; getArrowImageFile
        /// picks one, and getImageBlob decodes it as a resource.
        /// </summary>
        public static string ARROW_LEFT_REGULAR_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftArrow.bmp";
        public static string ARROW_RIGHT_REGULAR_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/RightArrow.bmp";
        public static string ARROW_BOTH_REGULAR_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftAndRightArrow.bmp";
        
        public static string ARROW_LEFT_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftArrowChevron.bmp";
        public static string ARROW_RIGHT_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/RightArrowChevron.bmp";
        public static string ARROW_BOTH_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftAndRightArrowChevron.bmp";

        public static string ARROW_LEFT_DOUBLE_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftArrowDoubleChevron.bmp";
        public static string ARROW_RIGHT_DOUBLE_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/RightArrowDoubleChevron.bmp";
        public static string ARROW_BOTH_DOUBLE_CHEVRON_FILE_NAME = "pack://application:,,,/BrilaRix;component/Resources/Images/Icons/LeftAndRightArrowDoubleChevron.bmp";

        /// <summary>
        /// Flow, ImageFlow and ArrowStyle values are compared with these strings by ordinal
        /// equality, so stored values must match them exactly.
        /// </summary>
        public static string FLOW_LEFT = "Left";
        public static string FLOW_RIGHT = "Right";
        public static string FLOW_BOTH = "Both";

        public static string ARROW_STYLE_REGULAR = "Regular";
        public static string ARROW_STYLE_CHEVRON = "Chevron";
        public static string ARROW_STYLE_DOUBLE_CHEVRON = "Double Chevron";

        private Category _currentCategory;
        private List<Legend> _legends;
        private Language _currentLanguage;
        private Legend _currentLegend;
        private string _flow;
        private int _copies;
        private int _formatType;
        private List<LabelPart> _labelParts;
        private string _legendText;
        private string _imageFlow;
        private string _arrowStyle;
        private string _imagePath;

        public PipemarkerSelection()
        {
            // Copies starts at 1, so a new selection produces one label.
            Copies = 1;
        }

        /// <summary>
        /// Requires at least one language. FormatType 1 means no arrow part, and ImageFlow and
        /// ImagePath stay null until chosen.
        /// </summary>
        public PipemarkerSelection(Pipemarker PipemarkerInfo) : this()
        {
            CurrentLanguage = PipemarkerInfo.Languages[0];
            Legends = new List<Legend>();
            Flow = FLOW_LEFT;
            ArrowStyle = ARROW_STYLE_REGULAR;
            FormatType = 1;
        }

        public virtual Category CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                if (ReferenceEquals(_currentCategory, value)) return;
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }

        public virtual List<Legend> Legends
        {
            get { return _legends; }
            set
            {
                if (ReferenceEquals(_legends, value)) return;
                _legends = value;
                OnPropertyChanged("Legends");
            }
        }

        public virtual Language CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (ReferenceEquals(_currentLanguage, value)) return;
                _currentLanguage = value;
                OnPropertyChanged("CurrentLanguage");
            }
        }

        public virtual Legend CurrentLegend
        {
            get { return _currentLegend; }
            set
            {
                if (ReferenceEquals(_currentLegend, value)) return;
                _currentLegend = value;
                OnPropertyChanged("CurrentLegend");
            }
        }

        public virtual string Flow
        {
            get { return _flow; }
            set
            {
                if (string.Equals(_flow, value, StringComparison.Ordinal)) return;
                _flow = value;
                OnPropertyChanged("Flow");
            }
        }

        public virtual int Copies
        {
            get { return _copies; }
            set
            {
                if (_copies == value) return;
                _copies = value;
                OnPropertyChanged("Copies");
            }
        }

        public virtual int FormatType
        {
            get { return _formatType; }
            set
            {
                if (_formatType == value) return;
                _formatType = value;
                OnPropertyChanged("FormatType");
            }
        }

        public virtual List<LabelPart> LabelParts
        {
            get { return _labelParts; }
            set
            {
                if (ReferenceEquals(_labelParts, value)) return;
                _labelParts = value;
                OnPropertyChanged("LabelParts");
            }
        }

        public virtual string LegendText
        {
            get { return _legendText; }
            set
            {
                if (string.Equals(_legendText, value, StringComparison.Ordinal)) return;
                _legendText = value;
                OnPropertyChanged("LegendText");
            }
        }

        public virtual string ImageFlow
        {
            get { return _imageFlow; }
            set
            {
                if (string.Equals(_imageFlow, value, StringComparison.Ordinal)) return;
                _imageFlow = value;
                OnPropertyChanged("ImageFlow");
            }
        }

        public virtual string ArrowStyle
        {
            get { return _arrowStyle; }
            set
            {
                if (string.Equals(_arrowStyle, value, StringComparison.Ordinal)) return;
                _arrowStyle = value;
                OnPropertyChanged("ArrowStyle");
            }
        }

        public virtual string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (string.Equals(_imagePath, value, StringComparison.Ordinal)) return;
                _imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone copies fields only, so the lists and the selected category, language and
        /// legend are shared with the original. The PropertyChanged delegate is copied too, so
        /// existing subscribers also hear the clone's changes.
        /// </summary>
        public PipemarkerSelection Clone()
        {
            return (PipemarkerSelection) this.MemberwiseClone();
        }
        
        /// <summary>
        /// Picks the arrow bitmap by ArrowStyle, then by Flow. Example: Chevron with Right gives
        /// the right chevron file. Returns null when either value matches none of the constants.
        /// </summary>
        public static string getArrowImageFile(PipemarkerSelection PipemarkerDefinitions)
        {
            if (PipemarkerDefinitions.ArrowStyle == ARROW_STYLE_REGULAR)
            {
                if (PipemarkerDefinitions.Flow == FLOW_LEFT)
                {
                    return ARROW_LEFT_REGULAR_FILE_NAME;
                } else if (PipemarkerDefinitions.Flow == FLOW_RIGHT)
                {
                    return ARROW_RIGHT_REGULAR_FILE_NAME;
                } else if (PipemarkerDefinitions.Flow == FLOW_BOTH)
                {
                    return ARROW_BOTH_REGULAR_FILE_NAME;
                }
            } else if (PipemarkerDefinitions.ArrowStyle == ARROW_STYLE_CHEVRON)
            {
                if (PipemarkerDefinitions.Flow == FLOW_LEFT)
                {
                    return ARROW_LEFT_CHEVRON_FILE_NAME;
                }
                else if (PipemarkerDefinitions.Flow == FLOW_RIGHT)
                {
                    return ARROW_RIGHT_CHEVRON_FILE_NAME;
                }
                else if (PipemarkerDefinitions.Flow == FLOW_BOTH)
                {
                    return ARROW_BOTH_CHEVRON_FILE_NAME;
                }
            } else if (PipemarkerDefinitions.ArrowStyle == ARROW_STYLE_DOUBLE_CHEVRON)
            {
                if (PipemarkerDefinitions.Flow == FLOW_LEFT)
                {
                    return ARROW_LEFT_DOUBLE_CHEVRON_FILE_NAME;
                }
                else if (PipemarkerDefinitions.Flow == FLOW_RIGHT)
                {
                    return ARROW_RIGHT_DOUBLE_CHEVRON_FILE_NAME;
                }
                else if (PipemarkerDefinitions.Flow == FLOW_BOTH)
                {
                    return ARROW_BOTH_DOUBLE_CHEVRON_FILE_NAME;
                }
            }
            return null;
        }

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of any binary serialization of
        /// a selection.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
