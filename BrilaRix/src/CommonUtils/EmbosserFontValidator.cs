/*
 * Checks label text against a printer-specific regular expression of characters the embosser
 * cannot print, and can remove those characters. Subclasses supply the pattern and the
 * printer-type name. Instance picks one of two lazily created, shared validators by printer name.
 * The Validate methods run the check only when the document's printer type matches the validator's
 * own, and then ask the user through the message box service whether to go on.
 */
using System;
using DevExpress.Mvvm;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.CommonUtils.Validators;

namespace BrilaRix.CommonUtils {

    public abstract class EmbosserFontValidator {
        /// <summary>
        /// Volatile so that a thread reading outside the lock sees a fully built validator, which
        /// the double-checked getters below depend on.
        /// </summary>
        private static volatile EmbosserFontValidator _pes400Instance;
        private static volatile EmbosserFontValidator _pes197Instance;        

        /// <summary>
        /// One lock object serves both getters, so creating either validator blocks creation of the
        /// other.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        protected abstract string GetPattern();
        protected abstract string GetPrinterType();
        /// <summary>
        /// This is a case-sensitive exact match: only "PES 400" gets that validator, and every
        /// other name falls back to the PES 197 one.
        /// </summary>
        public static EmbosserFontValidator Instance(string printerType) {

            if (printerType.Equals("PES 400")){
                return Pes400Instance;
            }            
            return Pes197Instance;
        }

        protected EmbosserFontValidator() { }

        protected static EmbosserFontValidator Pes400Instance {
            get {
                if (_pes400Instance == null) {
                    // Checked again under the lock so that two threads that both saw null create
                    // just one instance.
                    lock (SyncRoot) {
                        if (_pes400Instance == null)
                            _pes400Instance = new Pes400EmbosserFontValidator();
                    }
                }
                return _pes400Instance;
            }
        }

        protected static EmbosserFontValidator Pes197Instance {
            get {
                if (_pes197Instance == null) {
                    lock (SyncRoot) {
                        if (_pes197Instance == null)
                            _pes197Instance = new Pes197EmbosserFontValidator();
                    }
                }
                return _pes197Instance;
            }
        }
        
        /// <summary>
        /// True if any entry has a match; an empty list gives false.
        /// </summary>
        public bool HasUnavailableChars(List<string> list) {
            return list.Any(HasUnavailableChars);
        }

        /// <summary>
        /// Null or empty text is never flagged, and a zero-length regex match also counts as no
        /// match because only its length is tested.
        /// </summary>
        public bool HasUnavailableChars(string text) {
            return (!string.IsNullOrEmpty(text) && Regex.Match(text, GetPattern()).Length > 0);
        }

        public bool HasUnavailableChars(Series series) {
            return HasUnavailableChars(series.Prefix) ||
                   HasUnavailableChars(series.Suffix) ||
                   HasUnavailableChars(series.Parts);
        }

        /// <summary>
        /// Only each part's prefix and suffix are checked, not any other text of the part.
        /// </summary>
        public bool HasUnavailableChars(ObservableCollection<SeriesPart> seriesParts) {

            return seriesParts.Any(part =>
                    HasUnavailableChars(part.Prefix) ||
                    HasUnavailableChars(part.Suffix) );
        }

        public bool ValidateEmbosserUnavailableChars(Document document, Series series, IMessageBoxService messageBoxService, CancelEventArgs x) {
            // Returns true only when the printer types match, the series has such characters and
            // the user answers Yes. A No also cancels the pending event, and in every other case
            // the result is false.
            if (document.Format.PrinterType.Name.Equals(GetPrinterType()) && HasUnavailableChars(series)) {
                var result = messageBoxService.Show(Resources.Localization.Messages.Resources.EmbosserFormatIncorrectly + "\n" + Resources.Localization.Messages.Resources.YesNoConfirmation, Resources.Localization.Controls.Resources.Save,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.No) {
                    x.Cancel = true;
                }
                return result == MessageBoxResult.Yes;
            }
            return false;
        }

        public bool ValidateEmbosserUnavailableChars(Document document, List<string> list, IMessageBoxService messageBoxService) {
            bool result = true;
            // Unlike the Series overload, this returns true when no check applies, so false means
            // only that the user answered something other than Yes.
            if (document.Format.PrinterType.Name.Equals(GetPrinterType()) && HasUnavailableChars(list)) {
                result = messageBoxService.Show(Resources.Localization.Messages.Resources.EmbosserFormatIncorrectly + "\n" + Resources.Localization.Messages.Resources.YesNoConfirmation,
                        Resources.Localization.Controls.Resources.Save, MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) == MessageBoxResult.Yes;
            } 
            return result;
        }

        public List<string> RemoveUsuportedChars(List<string> datas) {
            return datas.Select(RemoveUsuportedChars).ToList();
        }

        /// <summary>
        /// Every match of the pattern is deleted; null or empty input is returned as is.
        /// </summary>
        public string RemoveUsuportedChars(string data) {
            return !string.IsNullOrEmpty(data) ? Regex.Replace(data, GetPattern(), "") : data;
        }
    }
}
