using System.Collections.Generic;
using System.Drawing;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.ViewModel
{
	public partial class WizardSafetySignsViewModel
	{
		/// <summary>
		/// The safety-sign labels: one table as large as the label, laid out as the preview draws
		/// it. Unless the header is preprinted, the first row holds the header image. Then a normal
		/// sign (1) has the pictogram above the legend, a folded one (2) the legend left and the
		/// pictogram right, and the wrap-around (3) and stand-alone (4) signs the legend only. The
		/// label is repeated Copies times (at least once).
		/// </summary>
		private List<Model.Label> GenerateLabels(Document document)
		{
			SafetySelection safety = SafetyDefinitions;
			float width = document.Format.Dimensions.Label.Width;
			float height = document.Format.Dimensions.Label.Height;
			TableItem table = createTableStructure(width, height);
			table.X = 0;
			table.Y = 0;

			int row = 0;
			if (!safety.Configure.PreprintedHeader)
			{
				AddImage(document, table.Cells[0][0], safety.Header, safety.HeaderWidth, safety.HeaderHeight);
				row = 1;
			}

			switch (safety.FormatType)
			{
				case 1:
					AddImage(document, table.Cells[row][0], safety.Image, safety.ImageWidth, safety.ImageHeight);
					AddLegend(document, table.Cells[row + 1][0], safety);
					break;
				case 2:
					AddLegend(document, table.Cells[row][0], safety);
					AddImage(document, table.Cells[row][1], safety.Image, safety.ImageWidth, safety.ImageHeight);
					break;
				default:
					AddLegend(document, table.Cells[row][0], safety);
					break;
			}

			var labels = new List<Model.Label>();
			int copies = safety.Copies > 0 ? safety.Copies : 1;
			for (int i = 0; i < copies; i++)
			{
				labels.Add(new Model.Label
				{
					Style = new Model.Style(),
					FloatingObjects = new List<ContentItem> { i == 0 ? table : ObjectUtils.DeepClone(table) }
				});
			}
			return labels;
		}

		private static void AddImage(Document document, CellItem cell, Image image, float width, float height)
		{
			if (cell == null || image == null)
				return;
			cell.Content[0].Content.Add(GenerateImageItem(document, image, (int)image.HorizontalResolution, width, height));
		}

		private static void AddLegend(Document document, CellItem cell, SafetySelection safety)
		{
			if (cell == null)
				return;
			cell.Content = GenerateLegend(document, safety.LegendText, cell.Width ?? 0, cell.Height ?? 0, 96, safety.AlignTextLeft);
		}
	}
}
