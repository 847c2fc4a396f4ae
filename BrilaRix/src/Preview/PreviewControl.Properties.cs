using System.Windows;
using BrilaRix.Model;
using ContentItem = BrilaRix.Model.LabelNs.ContentItem;

namespace BrilaRix.Preview
{
	public partial class PreviewControl
	{
		/// <summary>
		/// The object previewed; setting it builds the preview document.
		/// </summary>
		public ContentItem Item
		{
			get { return (ContentItem)GetValue(ItemProperty); }
			set { SetValue(ItemProperty, value); }
		}

		/// <summary>
		/// A document whose image store the preview uses; without it the preview makes its own.
		/// </summary>
		public Document PrototypeDoc
		{
			get { return (Document)GetValue(PrototypeDocProperty); }
			set { SetValue(PrototypeDocProperty, value); }
		}

		/// <summary>
		/// The unit of the previewed object's measures.
		/// </summary>
		public Unit Unit
		{
			get { return (Unit)GetValue(UnitProperty); }
			set { SetValue(UnitProperty, value); }
		}
	}
}
