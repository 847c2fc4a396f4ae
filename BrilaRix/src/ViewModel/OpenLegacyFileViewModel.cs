/*
 * Loads every Format from a new database session, sorted by name, and shows them through a
 * filtered collection view. Changes to the filter object refresh the view, which tests each item
 * against the filter text, an optional printer type and the template option. The session stays
 * open while the object lives and is disposed in the finalizer.
 */
using System;
using System.ComponentModel;
using System.Management.Instrumentation;
using BrilaRix.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using BrilaRix.CommonUtils;
using DevExpress.Mvvm.DataAnnotations;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NHibernate.Linq;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class OpenLegacyFileViewModel : AbstractViewModel
    {
        private NHibernate.ISession Session;

        public virtual ObservableCollection<Format> Formats { get; set; }

        public ICollectionView FormatsView { get; set; }

        public virtual FormatFilter FormatFilter { get; set; }

        public virtual Format SelectedFormat { get; set; }

        public OpenLegacyFileViewModel(String formatName)
        {
            Session = DbSessionProvider.Instance.OpenSession();
            Formats = new ObservableCollection<Format>(Session.Query<Format>().OrderBy(x => x.Name));
            // FormatFilter is still null here, so any filtering done while the view is built lets
            // every item through.
            FormatsView = new ListCollectionView(Formats) { Filter = FormatViewFilter };

            FormatFilter = new FormatFilter
            {
                ShowFormatOptions = ShowFormatOptions.All,
            };
            // The handler is attached before Text is assigned, so that assignment goes through the
            // same refresh path as later edits.
            FormatFilter.PropertyChanged += new PropertyChangedEventHandler(FilterPropertyChanged);
            FormatFilter.Text = formatName;
        }

        ~OpenLegacyFileViewModel()
        {
            if (Session != null)
                Session.Dispose();
            
        }

        public void FilterPropertyChanged(object source, PropertyChangedEventArgs filter)
        {
            FormatsView.Refresh();
        }

        private bool FormatViewFilter(object item)
        {
            if (FormatFilter == null)
                return true;

            if (item != null)
            {
                Format format = (Format)item;

                var filter = FormatFilter.Text;

                // With no text, name, description and printer type are ignored and only the
                // template option decides.
                if (String.IsNullOrEmpty(filter))
                {
                    return IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                }
                else
                {
                    string search = BuildSearchFilter(filter.ToLower());

                    if ((Operators.LikeString(format.Name.ToLower(), search, CompareMethod.Text) || (format.Description != null && Operators.LikeString(format.Description.ToLower(), search, CompareMethod.Text))))
                    {
                        // The printer type restriction applies only when search text is present.
                        if (FormatFilter.PrinterType == null || format.PrinterType.Equals(FormatFilter.PrinterType))
                            return IsEligibleToShow(format.Template, FormatFilter.ShowFormatOptions);
                    }
                }
            }

            // Null items and items failing the text match are hidden.
            return false;
        }

        /// <summary>
        /// All shows every item, Templates shows only templates, and Formats shows only
        /// non-templates. Any other option shows nothing.
        /// </summary>
        public static Boolean IsEligibleToShow(Boolean isTemplate, ShowFormatOptions showFormatOptions)
        {
            if (showFormatOptions.Equals(ShowFormatOptions.All))
                return true;

            if (showFormatOptions.Equals(ShowFormatOptions.Templates) & isTemplate)
                return true;

            if (showFormatOptions.Equals(ShowFormatOptions.Formats) && !isTemplate)
                return true;

            return false;
        }

        /// <summary>
        /// The text is wrapped in wildcards for a contains match: "abc" becomes "abc*", then
        /// "*abc*".
        /// </summary>
        private String BuildSearchFilter(String text)
        {
            text = CommonUtils.Util.EscapeLikePattern(text.ToLower()) + "*";

            if (!text.StartsWith("*"))
                return "*" + text;

            return text;
        }
    }
}
