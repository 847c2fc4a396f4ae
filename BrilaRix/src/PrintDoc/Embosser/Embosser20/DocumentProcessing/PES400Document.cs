/*
 * Turns a wrapped label document into PES400 pages, each holding a format stream of positions and
 * font names and a text stream of characters to emboss. Label frames are computed once and cached.
 * Each GetNextPage call slices the next PageSize labels, pairs them in order with frames, wraps
 * and aligns their text and terminates both streams. GetAcknowledgeRequest must run before the
 * first page, since it stores the machine address the page header uses. Reset rewinds so the same
 * pages can be rebuilt for another copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Embosser.Embosser20.Model;

namespace BrilaRix.PrintDoc.Embosser.Embosser20.DocumentProcessing {
	internal class PES400Document : IEmbosserDocument {

		private const string AcknowledgeRequestPrefix = "SELECT";
		/// <summary>
		/// Length of one embosser step in millimetres; every coordinate sent to the machine is in
		/// steps.
		/// </summary>
		private const double MMPerStep = 0.1814;
		

		private readonly DocumentWrapper _documentWrapper;
		private IList<EmbosserLabel> _wireframe;
		private char[] _machineAddress;


		private int PageSize => _documentWrapper.Document.Format.Page.Layout.Rows;
		private IEnumerable<EmbosserLabel> Wireframe => _wireframe ?? (_wireframe = CalculateDimensions());
		/// <summary>
		/// Builds one frame per layout row, all sharing the left margin and label width, stacked
		/// down the page at the repeat height. Example with top margin 0.5 in, label height 1 in
		/// and repeat 1.25 in: row 1 gets y = InchToSteps(1.75) = 245 and bottom =
		/// InchToSteps(2.75) = 385.
		/// </summary>
		private IList<EmbosserLabel> CalculateDimensions() {
			var result = new List<EmbosserLabel>();

			var dims = _documentWrapper.Document.Format.Dimensions;
			var margins = _documentWrapper.Document.Format.Page.Margins;

			var shiftY = dims.Repeat.Height;

			var x = InchToSteps(margins.Left);
			var right = InchToSteps(margins.Left + dims.Label.Width);
			for (var i = 0; i < PageSize; i++) {
				var y = InchToSteps(margins.Top + shiftY * i);
				var bottom = InchToSteps(margins.Top + dims.Label.Height + shiftY * i);
				result.Add(new EmbosserLabel(new Point(x, y), new Point(x, bottom), new Point(right, y), new Point(right, bottom)));
			}
			return result;
		}

		public EmbosserPage CurrentPage { get; private set; }
		public int PagesCount { get; private set; }
		public int CurrentPageNumber { get; private set; }

		internal PES400Document(DocumentWrapper documentWrapper) {
			_documentWrapper = documentWrapper;
			CurrentPageNumber = 0;
			CurrentPage = new EmbosserPage();

			// Rounds up so a partial last page counts: 7 labels on a 3-row layout give 3 pages,
			// and no labels give 0, so GetNextPage returns false at once.
			PagesCount = (int)Math.Ceiling(_documentWrapper.LabelsToPrint.Count / (double)PageSize);
		}

		/// <summary>
		/// Keeps the address for AddHeader and returns "SELECT", control byte 0x04, the first two
		/// address characters and 0x05.
		/// </summary>
		public char[] GetAcknowledgeRequest(char[] machineAddress) {
			_machineAddress = machineAddress;
			var result = AcknowledgeRequestPrefix.ToList();
			result.AddRange(new[] { '\x04', _machineAddress[0], _machineAddress[1], '\x05' });
			
			return result.ToArray();
		}

		/// <summary>
		/// Builds the page at CurrentPageNumber, then advances; after the last page it returns
		/// false and leaves CurrentPage unchanged.
		/// </summary>
		public bool GetNextPage() {
			if (CurrentPageNumber == PagesCount) {
				return false;
			}
			CurrentPage = ProcessCurrentPage();
			CurrentPageNumber++;
			return true;
		}

		public event Action LabelProcessed;
		public event Action PageProcessed;

		public void Reset() {
			CurrentPageNumber = 0;
			CurrentPage = new EmbosserPage();
		}

		/// <summary>
		/// Each label takes the next frame in order; an empty label still uses up its frame,
		/// leaving that slot blank.
		/// </summary>
		private EmbosserPage ProcessCurrentPage() {
			var currentLabels = _documentWrapper.LabelsToPrint.Skip(PageSize * CurrentPageNumber).Take(PageSize);
			var result = new EmbosserPage();
			var wireframe = Wireframe;
			AddHeader(result);
			foreach (var currentLabel in currentLabels) {
				AddLabel(result, currentLabel, wireframe.FirstOrDefault());
				wireframe = wireframe.Skip(1);
			}

			CompletePage(result);
			FirePageProcessed();
			return result;
		}

		/// <summary>
		/// Splits series values at "\r\n", "\r" or "\n". After a line whose IndexOf position is
		/// before the last, it yields the paragraph built so far and starts a fresh one with the
		/// original style. Example: text part X, then series "A\nB", yields [X, A] then [B]. Runs
		/// lazily as the caller enumerates.
		/// </summary>
		private IEnumerable<Paragraph> Normalize(Paragraph paragraph) {
			Func<Paragraph, Paragraph> clone = p => new Paragraph { Content = new List<ContentItem>(), Style = paragraph.Style };
			var current = clone(paragraph);
			foreach (var content in paragraph.Content) {
				if (content is TextPart) {
					current.Content.Add(content);
				}
				if (content is SeriesHolder) {
					var holder = content as SeriesHolder;
					var series = _documentWrapper.Document.GetSeriesByUid(holder.SeriesUid);
					var texts = holder.TextValue.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
					foreach (var text in texts) {
						current.Content.Add(new TextPart() { Text = text, Style = series.Style });
						if (texts.IndexOf(text) < texts.Count - 1) {
							yield return current;
							current = clone(paragraph);
						}
					}
				}
			}
			yield return current;
		}

		private void FirePageProcessed() {
			if (PageProcessed != null) {
				PageProcessed();
			}
		}

		/// <summary>
		/// The text stream's trailing carriage return from the last part is replaced by the
		/// terminator rather than kept.
		/// </summary>
		private void CompletePage(EmbosserPage page) {
			page.Format.Add('\x03');
			if (page.Text.LastOrDefault() == '\r') {
				page.Text.RemoveAt(page.Text.Count - 1);
			}
			page.Text.Add('\x03');
		}

		/// <summary>
		/// Throws NullReferenceException if GetAcknowledgeRequest has not yet stored an address.
		/// The format stream then states the page size in steps as Y(height)X(width).
		/// </summary>
		private void AddHeader(EmbosserPage page) {
			var header = new[] { '\x01', _machineAddress[0], _machineAddress[1], '\x02' };
			page.Format.AddRange(header);
			page.Format.AddRange(new[] { 'F', ']', '0', '1' });
			var y = InchToSteps(_documentWrapper.Document.Format.Page.Size.Height);
			var x = InchToSteps(_documentWrapper.Document.Format.Page.Size.Width);
			page.Format.AddRange(string.Format("Y{0}X{1}", y, x));

			page.Text.AddRange(header);
			page.Text.AddRange(new[] { 'T', ']', '0', '1' });
		}

		/// <summary>
		/// Empty labels produce nothing and raise no LabelProcessed; every paragraph takes the
		/// label's vertical alignment, defaulting to top.
		/// </summary>
		private void AddLabel(EmbosserPage page, Label label, EmbosserLabel frame) {
			if (label.IsEmpty()) {
				return;
			}

			var parList = new List<PES400Paragraph>();
			foreach (var content in label.InlineContent) {
				if (content is TextPart) {
					var singleP = new PES400Paragraph((TextPart)content);
					singleP.VAlign = label.Style?.VerticalAlign ?? "top";
					parList.Add(singleP);
				} else {
					foreach (var normalized in Normalize(content as Paragraph).Select(x => new PES400Paragraph(x, _documentWrapper.Document))) {
						normalized.VAlign = label.Style?.VerticalAlign ?? "top";
						parList.Add(normalized);
					}
				}
			}
			DrawLabel(page, parList, frame);
			FireLabelProcessed();
		}

		private void FireLabelProcessed() {
			if (LabelProcessed != null) {
				LabelProcessed();
			}
		}

		/// <summary>
		/// Each wrapped line first moves y down by its tallest character's line height, so rows sit
		/// at the line's lower edge. Centering adds (frame width - line width) / 2, e.g. 100 steps
		/// for a 100-wide line in a 300-wide frame. Each same-font part records its position and
		/// font, and its characters go to the text stream with a carriage return, so rows and text
		/// parts stay in step.
		/// </summary>
		private void DrawLabel(EmbosserPage page, List<PES400Paragraph> paragraphs, EmbosserLabel frame) {
			var rows = new List<Tuple<Point, string>>();
			var currentY = frame.TopLeft.Y;
			foreach (var paragraph in paragraphs) {
				foreach (var line in paragraph.Text.Wrap(paragraph.Wrap, (int)frame.Width)) {
					var lineHeight = line.String.Max(c => c.Font.LineHeight);
					var currentX = frame.TopLeft.X;
					if (paragraph.Align.Equals("center")) {
						currentX = currentX + (frame.Width - line.Width) / 2;
					}
					if (paragraph.Align.Equals("right")) {
						currentX = currentX + frame.Width - line.Width;
					}
					currentY = currentY + lineHeight;
					// Because currentY stays past the bottom, each later paragraph of the label
					// also stops at its first line.
					if (currentY > frame.BottomLeft.Y) { //Cut off if frame size exceeded
						break;
					}
					foreach (var part in line.Parts()) {
						rows.Add(new Tuple<Point, string> (new Point (currentX, currentY), part.String.FirstOrDefault().Font.ProtocolName));
						page.Text.AddRange(part.String.Select(c => c.Char));

						currentX = currentX + part.Width;
						page.Text.Add('\r');
					}
				}
			}


			if (rows.Count == 0) {
				return;
			}
			// Free space below the lowest row: middle shifts every row by half of it using integer
			// division, bottom by all of it. Example: bottom 385 and lowest row 300 give 85, so
			// middle shifts by 42.
			var maxOffset = (int)Math.Truncate(frame.BottomLeft.Y - rows.Max(x => x.Item1.Y));
			var offset = 0;
			var align = paragraphs.FirstOrDefault().VAlign;
			if (align.Equals("middle")) {
				offset = offset + maxOffset / 2;
			}
			if (align.Equals("bottom")) {
				offset = offset + maxOffset;
			}
			foreach (var row in rows) {
				var line = string.Format("Y{0}X{1}{2}", (int)Math.Round(row.Item1.Y + offset), (int)Math.Round(row.Item1.X), row.Item2);
				page.Format.AddRange(line);
			}
		}

		private static int MMToSteps(float mm) {
			return (int)Math.Round(mm / MMPerStep);
		}

		/// <summary>
		/// 1 inch is 25.4 / 0.1814 = 140.02 mm-steps, rounded to 140.
		/// </summary>
		private static int InchToSteps(float inch) {
			return MMToSteps(inch * 25.4f);
		}

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger("Embosser");
	}
}
