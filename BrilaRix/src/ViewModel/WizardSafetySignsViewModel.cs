/*
 * Backs the safety-sign wizard step: it copies the safety catalogue from EMContext, keeping only
 * labels that have legends and pass the sign-type filter, and holds the user's choices in a
 * SafetySelection. User actions (category or language change, search, the edit dialog, image
 * picking) change that selection and most of them end in RefreshData. RefreshData reloads the
 * label Format from the database whenever the wizard's format key changes, picks portrait or
 * landscape and rebuilds the category list. As an IDataGenerator it passes the target document to
 * GenerateLabels, and the table, cell, image and legend builders below produce the printable
 * content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

using NHibernate;

using Microsoft.Win32;

using BrilaRix.CommonUtils;
using BrilaRix.Runtime.Utils;
using BrilaRix.Model;
using BrilaRix.Model.Wizard;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.Resources.Localization.Controls;
using System.IO;
using System.Drawing.Imaging;
using System.Windows;
using BrilaRix;
using BrilaRix.Properties;
using Label = BrilaRix.Model.Wizard.Label;
using Pen = BrilaRix.Model.LabelNs.Pen;
using Settings = BrilaRix.Properties.Settings;

namespace BrilaRix.ViewModel
{
	[POCOViewModel]
	public partial class WizardSafetySignsViewModel : AbstractViewModel, IDataGenerator
	{
		/// <summary>
		/// The getter returns null here; the DevExpress POCO view model generated from this class
		/// overrides it to resolve the dialog service registered under this key.
		/// </summary>
		[ServiceProperty(Key = "SearchDialogService")]
		protected virtual IDialogService SearchDialogService { get { return null; } }

		[ServiceProperty(Key = "EditDefinitionsDialogService")]
		protected virtual IDialogService EditDefinitionsDialogService { get { return null; } }

		public virtual Safety SafetyInfo { get; set; }

		public virtual string SearchInfo { get; set; }

		public virtual List<string> FlowInfo { get; set; }

		public virtual List<string> ArrowStyle { get; set; }

		public virtual SafetySelection SafetyDefinitions { get; set; }

		private WizardViewModel WizardModel { get; set; }

		/// <summary>
		/// Its Id is null, so dialog results are recognised by comparing the returned command with
		/// this instance.
		/// </summary>
		private readonly DevExpress.Mvvm.UICommand okCommand = new DevExpress.Mvvm.UICommand(null, BrilaRix.Resources.Localization.Controls.Resources.OK, (ICommand<System.ComponentModel.CancelEventArgs>)null, true, false);
		private readonly DevExpress.Mvvm.UICommand cancelCommand =
			new DevExpress.Mvvm.UICommand { Id = MessageBoxResult.Cancel, Caption = BrilaRix.Resources.Localization.Controls.Resources.Cancel, IsCancel = true, IsDefault = false };

		private ISession Session { get; set; }

		/// <summary>
		/// Shared catalogue that getSafetyInfo filters.
		/// </summary>
		private EMContext _emContext = EMContext.Instance;

		public WizardSafetySignsViewModel(WizardViewModel wizardModel)
		{
			WizardModel = wizardModel;
			// SafetyDefinitions is still null here, so IsAllowedBySignType lets every label
			// through; RefreshData rebuilds the list with the sign-type filter once a format is
			// loaded.
			SafetyInfo = getSafetyInfo();
			FlowInfo = new List<string>(new string[] { PipemarkerSelection.FLOW_LEFT, PipemarkerSelection.FLOW_RIGHT, PipemarkerSelection.FLOW_BOTH });
			ArrowStyle = new List<string>(new string[] { PipemarkerSelection.ARROW_STYLE_REGULAR, PipemarkerSelection.ARROW_STYLE_CHEVRON, PipemarkerSelection.ARROW_STYLE_DOUBLE_CHEVRON });
			SafetyDefinitions = new SafetySelection(SafetyInfo);
		}

		/// <summary>
		/// Builds a filtered copy of the catalogue: each category keeps only allowed labels with at
		/// least one legend, and a category left with no labels is dropped entirely.
		/// </summary>
		private Safety getSafetyInfo()
		{
			Safety safetySigns = new Safety()
			{
				Languages = _emContext.Safety.Languages,
				Categories = new List<Category>()
			};

			ObservableCollection<Label> labels = null;

			foreach (var category in _emContext.Safety.Categories)
			{
				labels = new ObservableCollection<Label>();
				if (category != null)
				{
					foreach (var label in category.Labels)
					{
						if (IsAllowedBySignType(label) && label != null && label.Legends.Count > 0)
						{
							labels.Add(label);
						}
					}
				}

				if (labels != null && labels.Count > 0)
				{
					Category newCategory = new Category() { Name = category.Name, Labels = labels };
					safetySigns.Categories.Add(newCategory);
				}
			}
			return safetySigns;
		}

		public void SafetyCategoryChanged()
		{
			UpdateLegends();
		}

		private void UpdateLegends()
		{
			// Legends depend on both category and language, so nothing is rebuilt until both are
			// chosen.
			if ((this.SafetyDefinitions.CurrentCategory == null) || (this.SafetyDefinitions.CurrentLanguage == null))
				return;

			// Remembers where the old selection stood so the same position can be reselected in
			// the new list, for example after a language switch.
			int i = SafetyDefinitions.Legends.IndexOf(SafetyDefinitions.CurrentLegend);
			List<Legend> legends = new List<Legend>();

			foreach (var label in this.SafetyDefinitions.CurrentCategory.Labels)
			{
				if (IsAllowedBySignType(label) && label.Legends != null)
				{
					foreach (var legend in label.Legends)
					{
						if (legend.Language.Equals(this.SafetyDefinitions.CurrentLanguage.Name))
						{
							legends.Add(legend);
						}
					}
				}
			}

			if (legends.Count > 0)
			{
				// The old index is kept only if it is below the last index; with three new
				// legends, an old index of 1 stays 1, but 2 or -1 fall back to 0.
				SafetyDefinitions.CurrentLegend = legends[(i >= 0 && i < legends.Count - 1) ? i : 0];
				SafetyDefinitions.LegendText = SafetyDefinitions.CurrentLegend.Text;
			}
			// Assigned even when empty, so a category with no legends in the chosen language
			// clears the list.
			SafetyDefinitions.Legends = legends;
			RefreshData();
		}

		/// <summary>
		/// A label passes when it has no sign type, when no sign type is configured (or no
		/// selection exists yet), when its type equals the configured one, or when it is "general".
		/// </summary>
		private bool IsAllowedBySignType(Label l)
		{
			return l.SignType == null || this.SafetyDefinitions == null || this.SafetyDefinitions.Configure.SignType == null
			    || l.SignType.Equals(this.SafetyDefinitions.Configure.SignType) || l.SignType.Equals("general");
		}

		public void LanguageChanged()
		{
			UpdateLegends();
		}

		/// <summary>
		/// changeDimensions needs SafetyDefinitions.SelectedFormat to be loaded before this is
		/// called.
		/// </summary>
		public void SafetyFormatChanged(int FormatType)
		{
			this.SafetyDefinitions.FormatType = FormatType;
			changeDimensions();
			RefreshData();
		}

		public void EditDefenitions()
		{
			List<DevExpress.Mvvm.UICommand> list = new List<DevExpress.Mvvm.UICommand>() { okCommand, cancelCommand };
			string title = BrilaRix.Resources.Localization.Controls.Resources.Edit;

			// The dialog edits a separate view model over a clone, so cancelling leaves this
			// instance's selection untouched.
			WizardSafetySignsViewModel viewModel = ViewModelSource.Create(() => new WizardSafetySignsViewModel(this.WizardModel));
			viewModel.SafetyDefinitions = this.SafetyDefinitions.Clone();

			if (EditDefinitionsDialogService.ShowDialog(list, title, viewModel) != okCommand)
				return;
			// On OK the edited clone replaces the current selection.
			this.SafetyDefinitions = viewModel.SafetyDefinitions;
			RefreshData();
		}

		public void SelectLegend()
		{
			if (SafetyDefinitions.CurrentLegend != null)
			{
				SafetyDefinitions.LegendText = SafetyDefinitions.CurrentLegend.Text;
				RefreshData();
			}
		}

		public void SearchLabels()
		{
			List<DevExpress.Mvvm.UICommand> list = new List<DevExpress.Mvvm.UICommand>() { okCommand, cancelCommand };
			string title = BrilaRix.Resources.Localization.Controls.Resources.SearchCategory;
			// Passes this view model to the dialog so it can bind SearchInfo.
			if (SearchDialogService.ShowDialog(list, title, this) != okCommand)
				return;

			if (this.SearchInfo != null)
			{
				bool found = false;
				foreach (var category in SafetyInfo.Categories)
				{
					if (category != null)
					{
						foreach (var label in category.Labels)
						{
							if (IsAllowedBySignType(label) && label != null)
							{
								foreach (var legend in label.Legends)
								{
									// Case-insensitive substring match, limited to legends in the
									// current language; CurrentLanguage must be set.
									if (legend != null && legend.Text.ToLower().Contains(this.SearchInfo.ToLower())
											&& legend.Language.Equals(this.SafetyDefinitions.CurrentLanguage.Name))
									{
										// The first match wins; the found flag breaks out of the
										// label and category loops as well.
										found = true;
										SafetyDefinitions.CurrentCategory = category;
										SafetyDefinitions.CurrentLegend = legend;
										break;
									}
								}
							}

							if (found)
							{
								break;
							}
						}
					}

					if (found)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// The mode arrives as text: "1" sets the header image, "2" the main image; any other
		/// number changes nothing, and non-numeric text makes Convert.ToInt32 throw.
		/// </summary>
		public void OpenFile(string mode)
		{
			OpenFileDialog openImage = new OpenFileDialog();
			openImage.Filter = "Image files (*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff)|*.png;*.jpg;*.bmp;*.gif;*.wmf;*.jpeg;*.emf;*.tiff";
			openImage.InitialDirectory = GetImportImagesDirectory();
			bool? res = openImage.ShowDialog();
			if (res == true)
			{
				switch (Convert.ToInt32(mode))
				{
					case 1:
						this.SafetyDefinitions.HeaderPath = openImage.FileName;
						break;
					case 2:
						this.SafetyDefinitions.ImagePath = openImage.FileName;
						break;
				}
				// Assigns a new instance so the POCO property setter raises a change notification
				// and bound views pick up the new path.
				this.SafetyDefinitions = this.SafetyDefinitions.Clone();
			}
		}

		/// <summary>
		/// Uses the configured images folder when set, otherwise the user's Pictures folder.
		/// </summary>
		protected string GetImportImagesDirectory()
		{
			if (!string.IsNullOrEmpty(Settings.Default.ImagesFolder))
			{
				return Settings.Default.ImagesFolder;
			}

			return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
		}

		public void RefreshData()
		{
			// Without a wizard format or a selection, only the change notification at the end is
			// raised.
			if (WizardModel.SelectedFormat != null && SafetyDefinitions != null)
			{
				// The database is queried only when no format is loaded or the loaded one's name
				// differs from the wizard's format key.
				if (SafetyDefinitions.SelectedFormat == null || !SafetyDefinitions.SelectedFormat.Name.Equals(WizardModel.SelectedFormat.FormatKey))
				{
					Session = DbSessionProvider.Instance.OpenSession();
					// SingleOrDefault yields null when no Format has that name, in which case
					// orientation and categories are left as they were.
					var formatQuery = Session.QueryOver<Format>().Where(x => x.Name == WizardModel.SelectedFormat.FormatKey);
					SafetyDefinitions.SelectedFormat = formatQuery.SingleOrDefault();
					if (SafetyDefinitions.SelectedFormat != null)
					{
						// Type 2 (landscape) is used when the sign type is landscape-only or the
						// label is wider than tall; otherwise type 1 (portrait).
						if (this.SafetyDefinitions.Configure.LandscapeOnly || SafetyDefinitions.SelectedFormat.Dimensions.Label.Height < SafetyDefinitions.SelectedFormat.Dimensions.Label.Width)
						{
							SafetyDefinitions.FormatType = 2;
						}
						else
						{
							SafetyDefinitions.FormatType = 1;
						}

						changeDimensions();

						// Rebuilt now that SafetyDefinitions exists, so labels are filtered by the
						// configured sign type.
						this.SafetyInfo = getSafetyInfo();
						if (this.SafetyInfo.Categories != null && this.SafetyInfo.Categories.Count > 0)
						{
							SafetyDefinitions.CurrentCategory = this.SafetyInfo.Categories[0];
						}
					}
				}
			}
			this.RaisePropertyChanged(x => x.SafetyDefinitions);
		}

		/// <summary>
		/// Formats 1 and 3 are portrait (rotation 270) and the others landscape (rotation 0); the
		/// stored label size is swapped to match. Example: a 100 x 50 label with FormatType 1
		/// becomes 50 x 100, while with FormatType 2 it stays 100 x 50. Requires SelectedFormat to
		/// be set.
		/// </summary>
		private void changeDimensions()
		{
			int rotation = 0;
			if (SafetyDefinitions.FormatType == 1 || SafetyDefinitions.FormatType == 3)
			{
				rotation += 270;
			}
			rotation = rotation % 360;

			if ((rotation == 90 || rotation == 270) && SafetyDefinitions.SelectedFormat.Dimensions.Label.Width > SafetyDefinitions.SelectedFormat.Dimensions.Label.Height)
			{
				float t = SafetyDefinitions.SelectedFormat.Dimensions.Label.Width;
				SafetyDefinitions.SelectedFormat.Dimensions.Label.Width = SafetyDefinitions.SelectedFormat.Dimensions.Label.Height;
				SafetyDefinitions.SelectedFormat.Dimensions.Label.Height = t;
			}
			else if ((rotation == 0 || rotation == 180) && SafetyDefinitions.SelectedFormat.Dimensions.Label.Width < SafetyDefinitions.SelectedFormat.Dimensions.Label.Height)
			{
				float t = SafetyDefinitions.SelectedFormat.Dimensions.Label.Width;
				SafetyDefinitions.SelectedFormat.Dimensions.Label.Width = SafetyDefinitions.SelectedFormat.Dimensions.Label.Height;
				SafetyDefinitions.SelectedFormat.Dimensions.Label.Height = t;
			}
		}

		/// <summary>
		/// Replaces the document's labels with the generated ones and returns the same document.
		/// </summary>
		public Document FillWithContent(Document document)
		{
			document.Labels = GenerateLabels(document);
			return document;
		}

		/// <summary>
		/// Encodes the image as BMP, registers the bytes with the document to get a blob id, and
		/// returns an inline image item that references that id.
		/// </summary>
		private static ContentItem GenerateImageItem(Document document, Image image, int dpi, float width, float height)
		{
			byte[] bytes = null;
			string blobId = "";
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Bmp);
				// GetBuffer is read inside the using block, before the stream is disposed.
				bytes = ms.GetBuffer();
				blobId = DocumentUtil.GetInstance().AddImage(document, bytes);
			}
			MeasureUtil mUtils = MeasureUtil.GetInstance();
			return new ImageItem
			{
				Width = width,
				Height = height,
				BlobId = blobId,
				OriginWidth = (float)mUtils.GetMeasure(image.Width, Unit.Millimeters, dpi),
				OriginHeight = (float)mUtils.GetMeasure(image.Height, Unit.Millimeters, dpi),
				Inline = true,
				EditLockMode = new EditLockMode
				{
					LockContent = false,
					LockStructure = false
				}
			};
		}

		/// <summary>
		/// Produces one paragraph per line of text; text without a newline, or null text, yields a
		/// single paragraph.
		/// </summary>
		private static List<Paragraph> GenerateLegend(Document document, string text, float width, float height, int dpi, bool left)
		{
			MeasureUtil mUtils = MeasureUtil.GetInstance();

			List<Paragraph> parList = new List<Paragraph>();
			string[] values = new string[] { text };
			if (text != null && text.IndexOf('\n') >= 0)
			{
				values = text.Split('\n');
			}
			foreach (string line in values)
			{
				Paragraph par = new Paragraph
				{
					Content = new List<ContentItem>()
				};
				// When left is false no paragraph style is set, so alignment comes from the
				// enclosing cell.
				if (left)
				{
					par.Style = new BrilaRix.Model.Style
					{
						TextAlign = "left"
					};
				}

				par.Content.Add(new TextPart
				{
					Text = line,
					Style = DecorationUtils.GenerateStyleFromDecoration(document.Format.Decoration)
				});
				parList.Add(par);
			}
			return parList;
		}

		/// <summary>
		/// Lays out header, image and legend cells by FormatType (1 and 3 portrait, 2 and 4
		/// landscape) and by whether the header is preprinted, which removes the header row.
		/// FormatType values outside 1 to 4 leave Rows, Cols and Cells unset.
		/// </summary>
		private TableItem createTableStructure(float width, float height)
		{
			TableItem container = new TableItem()
			{
				EditLockMode = new BrilaRix.Model.EditLockMode
				{
					LockContent = false,
					LockStructure = false
				},
				Width = width,
				Height = height,
				Style = new BrilaRix.Model.Style()
			};

			float legendHeight;
			if (SafetyDefinitions.Configure.PreprintedHeader)
			{
				switch (this.SafetyDefinitions.FormatType)
				{
					case 1:
						container.Cols = 1;
						container.Rows = 2;
						container.ColWidth = new float[] { width };
						// With a preprinted header, type 1 has only an image row and a legend row;
						// height 100 and ImageHeight 30 give rows of 30 and 70.
						legendHeight = height - SafetyDefinitions.ImageHeight;
						container.RowHeight = new float[] { SafetyDefinitions.ImageHeight, legendHeight };
						container.Cells = new CellItem[container.Rows][];
						container.Cells[0] = new CellItem[] { createCell(width, SafetyDefinitions.ImageHeight, 0, 0, "bottom") };
						container.Cells[1] = new CellItem[] { createCell(width, legendHeight, 1, 1, "middle") };
						break;
					case 2:
						container.Cols = 2;
						container.Rows = 1;
						container.ColWidth = new float[] { width / 2, width / 2 };
						container.RowHeight = new float[] { height };
						container.Cells = new CellItem[container.Rows][];
						legendHeight = height;
						// Landscape splits the width into two equal columns on a single
						// full-height row.
						container.Cells[0] = new CellItem[] { createCell(width / 2, legendHeight, 0, 0, "middle"), createCell(width / 2, legendHeight, 1, 1) };
						break;
					case 3:
						container.Cols = 1;
						container.Rows = 1;
						container.ColWidth = new float[] { width };
						container.RowHeight = new float[] { height };
						container.Cells = new CellItem[container.Rows][];
						legendHeight = height;
						container.Cells[0] = new CellItem[] { createCell(width, legendHeight, 0, 0, "middle") };
						break;
					case 4:
						container.Cols = 1;
						container.Rows = 1;
						container.ColWidth = new float[] { width };
						container.RowHeight = new float[] { height };
						container.Cells = new CellItem[container.Rows][];
						// The row keeps the full height, but the cell gets the height minus
						// HeaderHeight.
						legendHeight = height - SafetyDefinitions.HeaderHeight;
						container.Cells[0] = new CellItem[] { createCell(width, legendHeight, 0, 0, "middle") };
						break;
				}
			}
			else
			{
				switch (this.SafetyDefinitions.FormatType)
				{
					case 1:
						container.Cols = 1;
						container.Rows = 3;
						container.ColWidth = new float[] { width };
						// Header, image and legend stacked; height 100, HeaderHeight 20 and
						// ImageHeight 30 give rows of 20, 30 and 50.
						legendHeight = height - SafetyDefinitions.HeaderHeight - SafetyDefinitions.ImageHeight;
						container.RowHeight = new float[] { SafetyDefinitions.HeaderHeight, SafetyDefinitions.ImageHeight, legendHeight };
						container.Cells = new CellItem[container.Rows][];
						container.Cells[0] = new CellItem[] { createCell(width, SafetyDefinitions.HeaderHeight, 0, 0, "bottom") };
						container.Cells[1] = new CellItem[] { createCell(width, SafetyDefinitions.ImageHeight, 0, 0, "bottom") };
						container.Cells[2] = new CellItem[] { createCell(width, legendHeight, 1, 1, "middle") };
						break;
					case 2:
						container.Cols = 2;
						container.Rows = 2;
						container.ColWidth = new float[] { width / 2, width / 2 };
						container.RowHeight = new float[] { SafetyDefinitions.HeaderHeight, height - SafetyDefinitions.HeaderHeight };
						container.Cells = new CellItem[container.Rows][];
						legendHeight = height - SafetyDefinitions.HeaderHeight;
						// The header cell covers the full width and is created with colspan 2, so
						// the second slot of the row is left null.
						container.Cells[0] = new CellItem[] { createCell(width, SafetyDefinitions.HeaderHeight, 2, 0, "bottom"), null };
						container.Cells[1] = new CellItem[] { createCell(width / 2, legendHeight, 0, 0, "middle"), createCell(width / 2, legendHeight, 1, 1) };
						break;
					case 3:
						container.Cols = 1;
						container.Rows = 2;
						container.ColWidth = new float[] { width };
						container.RowHeight = new float[] { SafetyDefinitions.HeaderHeight, height - SafetyDefinitions.HeaderHeight };
						container.Cells = new CellItem[container.Rows][];
						legendHeight = height - SafetyDefinitions.HeaderHeight;
						container.Cells[0] = new CellItem[] { createCell(width, SafetyDefinitions.HeaderHeight, 0, 0, "bottom") };
						container.Cells[1] = new CellItem[] { createCell(width, legendHeight, 0, 0, "middle") };
						break;
					case 4:
						container.Cols = 1;
						container.Rows = 2;
						container.ColWidth = new float[] { width };
						container.RowHeight = new float[] { SafetyDefinitions.HeaderHeight, height - SafetyDefinitions.HeaderHeight };
						container.Cells = new CellItem[container.Rows][];
						legendHeight = height - SafetyDefinitions.HeaderHeight;
						// Type 4 has only a header row and a content row, each a single full-width
						// cell.
						container.Cells[0] = new CellItem[] { createCell(width, SafetyDefinitions.HeaderHeight, 1, 1, "bottom") };
						container.Cells[1] = new CellItem[] { createCell(width, legendHeight, 0, 0, "middle") };
						break;
				}
			}

			return container;
		}

		/// <summary>
		/// Colspan and rowspan values are copied onto the cell unchanged.
		/// </summary>
		private CellItem createCell(float width, float height, int colspan, int rowspan, string verticalAlign = "bottom")
		{
			CellItem cell = new CellItem()
			{
				Style = new BrilaRix.Model.Style
				{
					TextAlign = "center",
					VerticalAlign = verticalAlign
				},
				Content = new List<Paragraph>(),
				Width = width,
				Height = height,
				Rowspan = rowspan,
				Colspan = colspan,
				EditLockMode = new BrilaRix.Model.EditLockMode
				{
					LockContent = false,
					LockStructure = false
				},
				Border = new Border
				{
					LeftBorder = new Pen
					{
						Color = Color.Black.ToArgb(),
						Thickness = 0,
						Pattern = PenPattern.Solid,
					},
					RightBorder = new Pen
					{
						Color = Color.Black.ToArgb(),
						Thickness = 0,
						Pattern = PenPattern.Solid,
					},
					TopBorder = new Pen
					{
						Color = Color.Black.ToArgb(),
						Thickness = 0,
						Pattern = PenPattern.Solid,
					},
					BottomBorder = new Pen
					{
						Color = Color.Black.ToArgb(),
						Thickness = 0,
						Pattern = PenPattern.Solid,
					},
					Radius = 0,
				}
			};
			// Each cell starts with one empty centred paragraph.
			cell.Content.Add(new Paragraph
			{
				Style = new Model.Style
				{
					TextAlign = "center",
					VerticalAlign = "middle"
				},
				Content = new List<ContentItem>()
			});
			// Middle-aligned cells, used for legends, are set to autosize without word wrap.
			if (verticalAlign.Equals("middle"))
			{
				cell.Autosize = true;
				cell.Style.WordWrap = "nowrap";
			}

			return cell;
		}
	}
}
