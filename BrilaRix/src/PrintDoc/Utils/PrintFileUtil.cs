/*
 * Readies a document loaded from a prt file for printing. It marks inline objects as fixed and
 * loads the document into the editor through the communicator with its template settings hidden,
 * then checks for labels with overflow. A null result means loading failed or the user declined to
 * print with overflow. Otherwise the same document instance is returned.
 */
using System.Collections.Generic;
using System.Windows;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Resources.Localization.Messages;
using BrilaRix.ViewModel;

namespace BrilaRix.PrintDoc.Utils
{
    using Resources = BrilaRix.Resources.Localization.Messages.Resources;
	/// <summary>
	/// Provides operations with "*.prt" files.
	/// </summary>
	public class PrintFileUtil
	{
		/// <summary>
		/// Returns PrintFileUtil singleton
		/// </summary>
		/// <returns>PrintFileUtil singleton</returns>
		public static PrintFileUtil GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Prepares document loaded from prt file for rendering or printing.
		/// </summary>
		/// <param name="doc">document to prepare</param>
		/// <param name="communicator">JS wrapper</param>
		/// <returns>prepared document</returns>
		public Document PrepareDocument(Document doc, JsCommunicatorWrapper communicator)
		{
		    doc.IsInlineObjectsFixedPosition = true;
			bool isTemplate = doc != null && doc.Format != null && doc.Format.Template;
			string templateLabel = null;
			string templateDoc = null;

			if (isTemplate)
			{
				templateLabel = doc.Format.TemplateLabel;
				templateDoc = doc.Format.TemplateDocument;

				// The template flag, label and document are cleared so the editor receives a
				// non-template document. The saved values are restored in the finally block
				// whether loading succeeds or throws.
				doc.Format.Template = false;
				doc.Format.TemplateLabel = null;
				doc.Format.TemplateDocument = null;
			}

			try
			{
				communicator.LoadDocumentToEditor(doc);
			}
			catch (System.Exception e)
			{
                // A load failure is shown to the user and ends preparation with null. The template
                // fields are still restored.
                MessageBox.Show(string.Format(Resources.PrinterErrorUseAnotherOne, e.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
				return null;
			}
			finally
			{
				if (isTemplate)
				{
					doc.Format.Template = true;
					doc.Format.TemplateLabel = templateLabel;
					doc.Format.TemplateDocument = templateDoc;
				}
			}

			List<FindResultWrapper> labelsWithOverflow = communicator.SearchLabelsWithOverflow();

			if (labelsWithOverflow != null && labelsWithOverflow.Count > 0)
			{
				// Printing goes ahead only on Yes. A null or empty search result skips this
				// question entirely.
				if (MessageBox.Show(Resources.PrintWithOverflowAlert,
				                    "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
				{
					return null;
				}
			}

			return doc;
		}

		private static PrintFileUtil Instance = new PrintFileUtil();
	}
}
