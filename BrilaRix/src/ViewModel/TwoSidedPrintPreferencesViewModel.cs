/*
 * Converts a document's three two-sided print flags into enum preferences for a dialog, and back
 * again. The document constructor runs the parameterless one first, then builds Preferences and
 * derives the rotation angle and preview image from it. ChangeBackSideOrientation and
 * ChangeDisplayMode must be called again after Preferences changes, because nothing else updates
 * those derived values. GetTwoSidedPreferences maps the enums back to flags and always marks the
 * result as not new and two-sided.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using System;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
	public class TwoSidedPrintPreferencesViewModel
    {
        public virtual bool Less { get; set; }
        public virtual String LessMoreContent { get; set; }
        public virtual String FormatName { get; set; }
        public virtual bool ApplyToAllTwoSidedFormats { get; set; }
        public virtual int BackSideOrientationAngle { get; set; }
        public virtual String BackDisplayModeImageSource { get; set; }
        public virtual TwoSidedPrintPreferences Preferences { get; set; }

        public TwoSidedPrintPreferencesViewModel()
        {
            // Less starts true and LessMore flips it at once, so the dialog opens with Less false
            // and LessMoreContent set to the More resource.
            Less = true;
            LessMore();
        }

        public TwoSidedPrintPreferencesViewModel(Document doc) : this()
        {
            // A format whose stored preferences are not new starts with apply-to-all checked.
            ApplyToAllTwoSidedFormats = !doc.Format.TwoSidedPreferences.IsNew;

            Preferences = new TwoSidedPrintPreferences()
            {
                LegendContent = doc.SameContentPrint ? LegendContent.Same : LegendContent.Different,
                BackSideOrientation = doc.InvertedPrint ? BackSideOrientation.Inverted : BackSideOrientation.Normal,
                DisplayMode = doc.PrintOrderDisplay ? DisplayMode.PrintMode : DisplayMode.Edit
            };

            // Both calls read Preferences, which is only set just above; a view model built with
            // the parameterless constructor needs Preferences assigned before either call.
            ChangeBackSideOrientation();
            ChangeDisplayMode();
        }

        public void LessMore()
        {
            Less = !Less;
            LessMoreContent = Less ? BrilaRix.Resources.Localization.Controls.Resources.Less : BrilaRix.Resources.Localization.Controls.Resources.More;
        }

        public void ChangeBackSideOrientation()
        {
            // Normal maps to 0 degrees; Inverted, or any other value, maps to 180.
            BackSideOrientationAngle = Preferences.BackSideOrientation == BackSideOrientation.Normal ? 0 : 180;
        }

        public void ChangeDisplayMode()
        {
            // PrintMode selects dmEx2.png and any other mode selects dmEx1.png, taken from the
            // BrilaRix assembly's image resources.
            BackDisplayModeImageSource = "/BrilaRix;component/Resources/Images/" + (Preferences.DisplayMode == DisplayMode.PrintMode ? "dmEx2.png" : "dmEx1.png");
        }

        public TwoSidedPreferences GetTwoSidedPreferences()
        {
            // This is the reverse of the document constructor's mapping. For example,
            // SameContentPrint true and InvertedPrint false become Same and Normal, then return as
            // true and false.
            return new TwoSidedPreferences()
            {
                IsNew = false,
                TwoSidedPrint = true,
                SameContentPrint = Preferences.LegendContent == LegendContent.Same,
                InvertedPrint = Preferences.BackSideOrientation == BackSideOrientation.Inverted,
                PrintOrderDisplay = Preferences.DisplayMode == DisplayMode.PrintMode
            };
        }
    }
}
