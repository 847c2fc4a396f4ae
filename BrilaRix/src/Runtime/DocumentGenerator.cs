using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Runtime.Serialization;
using NHibernate;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// Makes a new document of empty labels from a format, for the editor
    /// (LabelEditorViewModel.GenerateEmptyDocument hands on to it) and for the importers (legacy
    /// .pem, PAN-MARK); it lives outside the view model, a class with WPF fields, so that it also
    /// runs where WPF is not loaded.
    /// </summary>
    public static class DocumentGenerator
    {
        private static readonly ISession Session = DbSessionProvider.Instance.OpenSession();

        public static Document GenerateEmptyDocument(Format format)
        {
            BrilaRixSerializer xmlSerializer = new BrilaRixSerializer();
            // don't remove it
            PerformFormatUproxy(format);
            Format formatToSerialize = xmlSerializer.SerializeDeserialize(format);

            Document document = new Document()
            {
                Name = format.Name,
                Format = formatToSerialize,
                ImageStore = new Dictionary<string, byte[]>()
            };

            if (format.TwoSidedPreferences != null && !format.TwoSidedPreferences.IsNew)
            {
                document.TwoSidedPrint = format.TwoSidedPreferences.TwoSidedPrint;
                document.SameContentPrint = format.TwoSidedPreferences.SameContentPrint;
                document.InvertedPrint = format.TwoSidedPreferences.InvertedPrint;
                document.PrintOrderDisplay = format.TwoSidedPreferences.PrintOrderDisplay;
            }

            // Initialize document to look empty.
            int labelCount = format.Page.Layout.Columns * format.Page.Layout.Rows;
            document.Labels = new List<Label>();
            for (int i = 0; i < labelCount; i++)
            {
                document.Labels.Add(new Label());
            }

            // Flag is taken from the format's decoration and may be null.
            document.Flag = format.Decoration.Flag != null ? format.Decoration.Flag : null;
            document.Ruler = BrilaRix.Properties.Settings.Default.RulerState;

            // Added Normalisa the unit for UI.
            document.Format.UIUnit =  BrilaRix.Properties.Settings.Default.MeasurementUnits;

            return document;
        }

        private static void PerformFormatUproxy(Format format)
        {
            if (!NHibernateUtil.IsInitialized(format))
            {
                NHibernateUtil.Initialize(format);
            }
            // The unproxied object is only assigned to the local variable; the font is replaced on
            // that object's decoration.
            format = (Format)Session.GetSessionImplementation().PersistenceContext.Unproxy(format);
            if (!NHibernateUtil.IsInitialized(format.Decoration.Font))
            {
                NHibernateUtil.Initialize(format.Decoration.Font);
            }
            format.Decoration.Font = (Font)Session.GetSessionImplementation().PersistenceContext.Unproxy(format.Decoration.Font);
        }
    }
}
