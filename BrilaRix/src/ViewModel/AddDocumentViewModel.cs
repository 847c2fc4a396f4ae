/*
 * Loads printer types, media types and formats from a database session opened in the constructor,
 * and shows the formats in a grouped, filtered list view so the user can pick one. The view's
 * filter predicate reads a FormatFilter object. Changes to that object's properties reach
 * FilterPropertyChanged, which refreshes the view. Search text is matched as a case-insensitive
 * Like pattern against name, description and part name; printer, media and template eligibility
 * then narrow the result. CreateProject closes the window once a Format is selected, and
 * CloseAddDocumentView drops the loaded data and closes the session, after which no query can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Resources.Localization.Controls;
using log4net.Repository.Hierarchy;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Format = BrilaRix.Model.Format;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class AddDocumentViewModel : ViewModelBase
    {
        private System.ComponentModel.ICollectionView _formatsView;
        /// <summary>
        /// Cache for PrinterTypesGrouped; while it is null, the next read rebuilds it from
        /// PrinterTypes.
        /// </summary>
        private List<PrinterType> _printerTypesGrouped;
        /// <summary>
        /// Opened in the constructor outside design mode and used by every query;
        /// CloseAddDocumentView clears, closes and disposes it.
        /// </summary>
        private ISession Session;

        public System.ComponentModel.ICollectionView FormatsView
        {
            get { return _formatsView; }
            set
            {
                // Assigning the same view instance again raises no change notification.
                if (_formatsView == value)
                    return;
                _formatsView = value;
                RaisePropertyChanged("FormatsView");
            }
        }

        public virtual FormatFilter FormatFilter { get; set; }

        public virtual string Name { get; set; }

        public virtual PrinterType SelectedPrinterType { get; set; }

        public virtual List<PrinterType> PrinterTypes { get; set; }

        public virtual List<PrinterType> PrinterTypesGrouped
        {
            get
            {
                // Built once, on the first read, so PrinterTypes must already be loaded at that
                // point; later changes to PrinterTypes show up only after the setter assigns null
                // to reset the cache.
                if (_printerTypesGrouped == null)
                {
                    //Removing ColorWorks printers from the grouped list
                    List<PrinterType> copiedPrinterTypes =
                        PrinterTypes.ToList().Where(x => x.PrinterGroup != "ColorWorks").ToList();

                    // ToList copies only the list, so this assignment changes the PrinterType
                    // objects that PrinterTypes also holds; for example, a type with an empty
                    // group and Name "X" ends up with PrinterGroup "X" in both lists.
                    foreach (var printerType in copiedPrinterTypes.Where(x => string.IsNullOrEmpty(x.PrinterGroup)))
                        printerType.PrinterGroup = printerType.Name;
                    _printerTypesGrouped = new List<PrinterType>();
                    // Entries that PrinterTypeEqualityComparer judges equal are reduced to one.
                    _printerTypesGrouped.AddRange(copiedPrinterTypes.Distinct(new PrinterTypeEqualityComparer()));
                }

                return _printerTypesGrouped;
            }
            set
            {
                if (_printerTypesGrouped == value)
                    return;
                _printerTypesGrouped = value;
                RaisePropertyChanged("PrinterTypesGrouped");
            }
        }

        public virtual List<MediaType> MediaTypes { get; set; }

        public virtual Format Format { get; set; }

        public virtual bool EnableSelectOptions { get; set; }

        /// <summary>
        /// Shows every kind of format with no search text; the next two constructors likewise fill
        /// in ShowFormatOptions.All or empty text and delegate to the two-argument constructor.
        /// </summary>
        public AddDocumentViewModel() : this(ShowFormatOptions.All, "")
        {
           
        }

        public AddDocumentViewModel(String format) : this(ShowFormatOptions.All, format)
        {
        }

        public AddDocumentViewModel(ShowFormatOptions switchFormat) : this(switchFormat, "")
        {
        }


        /// <summary>
        /// Looked up through GetService on each access rather than cached.
        /// </summary>
        private ICurrentWindowService CurrentWindowService => this.GetService<ICurrentWindowService>();

        /// <summary>
        /// False from construction; CreateProject sets it to true just before closing the window,
        /// which happens only when a Format is selected.
        /// </summary>
        public Boolean DoubleClicked { get; set; }

        public void CloseAddDocumentView(CancelEventArgs args)
        {
            // Format is read before the view is cleared and assigned back afterwards, so it holds
            // the same value once the list view is dropped.
            var prev = Format;
            FormatsView = null;
            Format = prev;
            PrinterTypes = null;
            MediaTypes = null;
            // After these three calls the session is unusable, so no member that queries Session
            // can run.
            Session.Clear();
            Session.Close();
            Session.Dispose();
        }

        public AddDocumentViewModel(ShowFormatOptions switchFormat, string format)
        {
            // In the designer no session is opened, so Session, the lists and FormatsView stay
            // null.
            if (!this.IsInDesignMode())
            {
                EnableSelectOptions = switchFormat.Equals(ShowFormatOptions.All);
                Session = DbSessionProvider.Instance.OpenSession();
                // Printer types, media types and formats are read into memory once; changing the
                // filter only re-filters these loaded lists and does not query again.
                PrinterTypes = (from o in Session.Query<PrinterType>() select o).ToList();
                MediaTypes = (from o in Session.Query<MediaType>() select o).ToList();
                var view = new ObservableCollection<Format>((from f in Session.Query<Format>() orderby (f.Name) select f));
                FormatsView = new ListCollectionView(view) {Filter = FormatViewFilter};
                // The view already exists at this point, and FormatViewFilter lets every item
                // through while FormatFilter is still null.
                FormatFilter = new FormatFilter {Text = format};
                FormatFilter.ShowFormatOptions = switchFormat;
                // The handler is attached after Text and ShowFormatOptions are set, so those
                // initial values do not trigger FilterPropertyChanged.
                FormatFilter.PropertyChanged += FilterPropertyChanged;
                FormatsView = new ListCollectionView(view) {Filter = FormatViewFilter};
                // Groups the visible formats by the value of each Format's PartName property.
                FormatsView.GroupDescriptions.Add(new PropertyGroupDescription("PartName"));
            }
            DoubleClicked = false;
        }

        ~AddDocumentViewModel()
        {
            // Session is null on design-mode instances, so disposal is skipped for them.
            if (Session != null)
                Session.Dispose();
        }

        public void ClearFilter()
        {
            // Resets the text, printer and media criteria, whose property names
            // FilterPropertyChanged checks to decide on a refresh.
            FormatFilter.Text = null;
            FormatFilter.PrinterType = null;
            FormatFilter.MediaType = null;
        }

        public void OnFormatFilterChanged(FormatFilter oldValue)
        {
            // Under the DevExpress POCO convention this runs after FormatFilter is replaced on a
            // generated instance; FormatsView must not be null at that time.
            FormatsView.Refresh();
        }

        public void FilterPropertyChanged(object source, PropertyChangedEventArgs filter)
        {
            // Nothing is refreshed while FormatsView is null, as in design mode or after
            // CloseAddDocumentView.
            if (FormatsView != null)
                if (filter.PropertyName.Equals("Text"))
                {
                    // New search text drops any chosen PrinterType before the view is re-filtered.
                    FormatFilter.PrinterType = null;
                    FormatsView.Refresh();
                }
                else
                {
                    // Any property name other than the four checked here causes no refresh.
                    if (filter.PropertyName.Equals("PrinterType"))
                        FormatsView.Refresh();
                    else if (filter.PropertyName.Equals("MediaType"))
                        FormatsView.Refresh();
                    else if (filter.PropertyName.Equals("ShowFormatOptions"))
                        FormatsView.Refresh();
                }
        }


        public void CreateProject()
        {
            // With no Format selected, the window stays open and DoubleClicked keeps its value.
            if (Format != null)
            {
                DoubleClicked = true;
                CurrentWindowService.Close();
            }
        }

        private bool FormatViewFilter(object item)
        {
            // With no filter object yet, every item passes; a null item is rejected further down.
            if (this.FormatFilter == null)
                return true;
            Format format = (Format) item;
           
            if (format != null)
            {
                String text = FormatFilter.Text;
                
                // When there is no text, printer group or media criterion, only the template or
                // format mode decides.
                if (string.IsNullOrEmpty(text) && FormatFilter.GroupPrinterTypes == null && FormatFilter.MediaType == null)
                    return IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);

                if (string.IsNullOrEmpty(text))
                {
                    if (FormatFilter.GroupPrinterTypes != null || FormatFilter.MediaType != null)
                    {
                        // A null GroupPrinterTypes or MediaType imposes no restriction; in this
                        // branch the printer is matched by Name only.
                        bool printerMatch =
                            FormatFilter.GroupPrinterTypes == null ||
                            FormatFilter.GroupPrinterTypes.Contains(format.PrinterType.Name);
                        bool mediaMatch = FormatFilter.MediaType == null ||
                                          format.MediaType.Equals(FormatFilter.MediaType);

                        return printerMatch && mediaMatch && IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                    }
                }

                // Reached only with non-empty text, because both empty-text cases return above, so
                // ToLower is never called on null here.
                var searchFilter = BuildSearchFilter(text.ToLower());
                // Lower-casing both sides and using CompareMethod.Text make the match
                // case-insensitive; if escaping leaves "ab" unchanged, the pattern "*ab*" matches
                // a name such as "Label AB 2".
                bool nameMatch = Operators.LikeString(format.Name.ToLower(), searchFilter, CompareMethod.Text);
                bool descriptionMatch = format.Description != null &&
                                        Operators.LikeString(format.Description.ToLower(), searchFilter,
                                            CompareMethod.Text);
                bool partNameMatch = format.PartName != null &&
                                     Operators.LikeString(format.PartName.ToLower(), searchFilter, CompareMethod.Text);

                if (nameMatch || descriptionMatch || partNameMatch)
                {
                    // With search text, the printer criterion also accepts a match on the printer
                    // type's Alias, which the empty-text branch does not check.
                    bool printerMatch =
                        FormatFilter.GroupPrinterTypes == null ||
                        FormatFilter.GroupPrinterTypes.Contains(format.PrinterType.Name) ||
                        FormatFilter.GroupPrinterTypes.Contains(format.PrinterType.Alias);
                    bool mediaMatch = FormatFilter.MediaType == null || format.MediaType.Equals(FormatFilter.MediaType);

                    return printerMatch && mediaMatch && IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                }
            }

            return false;
        }

        /// <summary>
        /// All shows everything, Templates shows only templates and Formats shows only
        /// non-templates; any other option value returns false.
        /// </summary>
        public static bool IsEligibleToShow(bool isTemplate, ShowFormatOptions showFormatOptions)
        {
            if (showFormatOptions.Equals(ShowFormatOptions.All))
                return true;
            if (showFormatOptions.Equals(ShowFormatOptions.Templates) && isTemplate)
                return true;
            if (showFormatOptions.Equals(ShowFormatOptions.Formats) && !isTemplate)
                return true;
            return false;
        }

        private string BuildSearchFilter(string text)
        {
            // A trailing wildcard is always appended, and a leading one is added unless the
            // escaped text already starts with "*"; for example, "ab", if escaping leaves it as
            // is, becomes "ab*" and then "*ab*", a contains-match.
            text = CommonUtils.Util.EscapeLikePattern(text.ToLower()) + "*";
            if (!text.StartsWith("*"))
                return "*" + text;
            return text;
        }

        public void FilterFormatsByTemplates()
        {
            var view = new ObservableCollection<Format>((from f in Session.Query<Format>()
                where f.Template == true
                select f).ToList());
        }

        public void FilterFormatsByFormats()
        {
            var view = new ObservableCollection<Format>((from f in Session.Query<Format>()
                where f.Template == false
                select f).ToList());
        }
    }
}
