/*
 * Renders a series placeholder through a content visitor after finding the series by its uid. When
 * the holder has a text value and the series has an object, a clone of that object is drawn with
 * the value as barcode caption. Otherwise a text part in the series style is drawn. ResolvedValue
 * holds the text value for one Process call only, kept in a field of the shared instance.
 */
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;

using BrilaRix.Runtime.Serialization;

namespace BrilaRix.PrintDoc
{
	/// <summary>
	/// Util class for DocPrinter
	/// </summary>
	public class SeriesHolderUtil
	{
		protected BrilaRixSerializer Serializer = new BrilaRixSerializer();

		public SeriesHolderUtil()
		{
		}

		public static SeriesHolderUtil GetInstance()
		{
			return Instance;
		}

		protected static SeriesHolderUtil Instance = new SeriesHolderUtil();

		protected string ResolvedValue;

		public virtual void Process(Document doc, SeriesHolder seriesHolder, IContentItemVisitor contentItemVisitor)
		{
			var series = doc.GetSeriesByUid(seriesHolder.SeriesUid);

			var useTextValue = !string.IsNullOrEmpty(seriesHolder.TextValue);
			if(useTextValue)
			{
				ResolvedValue = seriesHolder.TextValue;
			}

			try
			{
				if(useTextValue && series.SeriesObject != null)
				{
					// The caption is set on a clone rather than on the series object itself.
					var clonedObject = CloneObject(series.SeriesObject);

                    HandleSeriesObject(contentItemVisitor, clonedObject);
					return;
				}

				// With an empty TextValue, ResolvedValue isn't assigned here, so the text part
				// takes whatever the field already holds.
				var contentItem = (ContentItem) CreateTextPart(seriesHolder, series);
				contentItem.accept(contentItemVisitor);
			}
			finally
			{
				if(useTextValue)
				{
					// Cleared only when it was set in this call, even if visiting throws.
					ResolvedValue = null;
				}
			}
		}

        protected virtual void HandleSeriesObject(IContentItemVisitor contentItemVisitor, ContentItem clonedObject)
        {
            HandleBarcodeItem(clonedObject);
            clonedObject.accept(contentItemVisitor);
        }

        protected virtual void HandleBarcodeItem(ContentItem clonedObject)
        {
            var barcodeItem = clonedObject as BarcodeItem;
            if(barcodeItem != null)
            {
                barcodeItem.Caption = ResolvedValue; 
            }
        }

        protected virtual ContentItem CloneObject(ContentItem obj)
		{
			var contentItem = obj.Clone();
			return contentItem;
		}

		protected TextPart CreateTextPart(SeriesHolder seriesHolder, Series series)
		{
			var tp = new TextPart
			{
				Text = ResolvedValue,
				Style = series.Style
			};
			return tp;
		}
	}
}
