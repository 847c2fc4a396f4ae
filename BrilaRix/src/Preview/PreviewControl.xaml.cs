/*
 * Previews one content item as a one-label document in WPF. When the Item property changes, the
 * control moves its change listener to the new item and picks a document. It then fills that
 * document's format and label through a generator chosen by the item's runtime type, and shows
 * page 0 in DocPage. Later change notifications from the model run the same rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.Preview.Generators;
using BrilaRix.Preview.Listeners;
using BrilaRix.Preview.ViewPort;
using BarcodeItem = BrilaRix.Model.LabelNs.BarcodeItem;
using CircleTextboxItem = BrilaRix.Model.LabelNs.CircleTextboxItem;
using ContentItem = BrilaRix.Model.LabelNs.ContentItem;
using ImageItem = BrilaRix.Model.LabelNs.ImageItem;
using InputItem = BrilaRix.Model.LabelNs.InputItem;
using LineItem = BrilaRix.Model.LabelNs.LineItem;
using RectangleItem = BrilaRix.Model.LabelNs.RectangleItem;
using TextboxItem = BrilaRix.Model.LabelNs.TextboxItem;
using Label = BrilaRix.Model.Label;
using Size = System.Windows.Size;

namespace BrilaRix.Preview
{
	/// <summary>
	/// Interaction logic for PreviewControl.xaml
	/// </summary>
	public partial class PreviewControl : UserControl
	{
		#region DependencyProperty

		public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(Unit), typeof(PreviewControl));
		public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(ContentItem), typeof(PreviewControl));
		public static readonly DependencyProperty PrototypeDocProperty = DependencyProperty.Register("PrototypeDoc", typeof(Document), typeof(PreviewControl));

		#endregion
		/// <summary>
		/// Reentrancy guard so that a change raised while the document is being built does not
		/// start another rebuild.
		/// </summary>
		protected bool InsideDocumentPopulation;
		private Document _document;
		private PropertyChangedListener _listener;
		/// <summary>
		/// The lookup uses the exact runtime type, so a subclass of a registered item type finds no
		/// generator.
		/// </summary>
		private readonly IDictionary<Type, IPreviewGenerator> _generators = new Dictionary<Type, IPreviewGenerator>
		{
			{typeof(LineItem), new LinePreviewGenerator()},
			{typeof(ImageItem), new ImagePreviewGenerator()},
			{typeof(BarcodeItem), new BarcodePreviewGenerator()},
			{typeof(RectangleItem), new RectanglePreviewGenerator()},
			{typeof(TextboxItem), new TextboxPreviewGenerator()},
			{typeof(CircleTextboxItem), new CircleTextboxPreviewGenerator()},
			{typeof(InputItem), new InputItemPreviewGenerator()}
		};
		public PreviewControl()
		{
			InitializeComponent();
		}
		#region Overrides of FrameworkElement
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The property is matched by its registered name, so this string must stay equal to
			// the name given when registering ItemProperty.
			if (e.Property.Name.Equals("Item"))
			{
				OnItemChanged((ContentItem) e.NewValue);
			}
			base.OnPropertyChanged(e);
		}
		#endregion

		protected void OnItemChanged(ContentItem item)
		{
			// Each new item gets a new listener, and the previous listener is detached here.
			if (_listener != null)
			{
				_listener.PropertyChanged -= OnModelPropertyChanged;
				var disposable = _listener as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			_listener = PropertyChangedListener.Create(item);
			// When no listener can be created, the old listener is already detached and nothing is
			// rebuilt, so DocPage keeps showing the previous preview.
			if (_listener == null)
			{
				return;
			}
			_listener.PropertyChanged += OnModelPropertyChanged;
			// A prototype document is reused and changed in place rather than copied.
			_document = PrototypeDoc != null ? PrototypeDoc : new Document();
			PopulateDocument(item);
			// Page 0 is shown because the document holds exactly one label.
			DocPage.Init(_document, 0);
		}

		protected void PopulateDocument(ContentItem item)
		{
			if (InsideDocumentPopulation)
			{
				return;
			}
			InsideDocumentPopulation = true;
			try
			{
				// The size comes from ActualWidth and ActualHeight, which are zero before the
				// first layout pass.
				var size = GetViewportSize(Unit);
				size.PropertyChanged += OnSizeChanged;
				// Throws KeyNotFoundException for item types without a registered generator.
				var generator = _generators[item.GetType()];
				var format = generator.GetFormat(item, size, Unit);
				// Size changes are observed only while the format is computed, and not while the
				// label is built.
				size.PropertyChanged -= OnSizeChanged;
				_document.Format = format;
				var label = generator.GetLabel(item, size, Unit);
				// The label list is replaced on every rebuild rather than appended to, so the
				// document never holds more than one label.
				_document.Labels = new List<Label> {label};
			}
			finally
			{
				// Running in finally clears the guard even when the generator lookup throws, so a
				// later change can still rebuild.
				InsideDocumentPopulation = false;
			}
		}

		protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			// The rebuild reads the current Item property, not the sender, so a notification from
			// a detached listener still rebuilds the bound item.
			PopulateDocument(Item);
			DocPage.Init(_document, 0);
		}

		protected Model.Size GetViewportSize(Unit unit)
		{
			return new Model.Size {Width = ViewPortUtils.ConvertDimension(ActualWidth, unit), Height = ViewPortUtils.ConvertDimension(ActualHeight, unit)};
		}

		protected void OnSizeChanged(object sender, PropertyChangedEventArgs args)
		{
			// The returned size is discarded.
			GetViewportSize(Unit);
		}
	}

	class PreviewControlModel
	{
	}
}
