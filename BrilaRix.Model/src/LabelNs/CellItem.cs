/*
 * A table cell: a text box with row and column spans that start at one and an opacity fixed at
 * 100, sent to visitors through their cell method.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
	[Serializable]
	public class CellItem: TextboxItem
	{
		int rowspan;
		int colspan;

		[JsonProperty ("rowspan")]
		public int Rowspan {
			get {
				return rowspan;
			}
			set {
				if (rowspan == value)
					return;
				rowspan = value;
				OnPropertyChanged ("Rowspan");
			}
		}

		[JsonProperty ("colspan")]
		public int Colspan {
			get {
				return colspan;
			}
			set {
				if (colspan == value)
					return;
				colspan = value;
				OnPropertyChanged ("Colspan");
			}
		}

		public CellItem ()
		{
			Rowspan = 1;
			Colspan = 1;
		}

		#region implemented abstract members of ObjectItem

		/// <summary>
		/// This getter always returns 100, so no opacity value set elsewhere changes what a cell
		/// reports.
		/// </summary>
		public override int Opacity {
			get {
				return 100;
			}
		}
		
		public override void accept (IContentItemVisitor visitor)
		{
			visitor.visitCellItem (this);
		}
		#endregion
	}
}
