using System;
using System.Linq;
using Newtonsoft.Json;
using System.Globalization;

namespace BrilaRix.Model.DocumentNs
{
	[Serializable]
	public class TableSeries : Series
	{
		private bool _direction;
		private int _start;
		private int _startCell;

		[JsonProperty("direction")]
		public bool Direction
		{
			get => _direction;
			set
			{
				if (_direction == value)
					return;
				_direction = value;
				OnPropertyChanged("Direction");
			}
		}

		[JsonProperty("start")]
		public int Start
		{
			get => _start;
			set
			{
				if (_start == value)
					return;
				_start = value;
				OnPropertyChanged("Start");
			}
		}

		[JsonProperty("startCell")]
		public int StartCell
		{
			get => _startCell;
			set
			{
				if (_startCell == value)
					return;
				_startCell = value;
				OnPropertyChanged("StartCell");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableSeries"/> class.
		/// </summary>
		public TableSeries()
		{ }



		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCode("Fody.ToString", "1.7.2.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public override string ToString()
		{

			return string.Format(CultureInfo.InvariantCulture, "{{T: \"TableSeries\", Direction: {0}, Start: {1}, StartCell: {2}, Parts: {3}, Prefix: \"{4}\", Suffix: \"{5}\", Copies: \"{6}\", LabelCount: {7}, Collate: {8}, Style: {9}, LabelIdx: {10}, Uid: \"{11}\", SeriesObject: {12}, HolderObject: {13}, TableInfo: {14}, Data: {15}, RuntimeId: \"{16}\", Error: \"{17}\"}}", this.Direction, this.Start, this.StartCell, (object)this.Parts ?? "null", this.Prefix ?? "null", this.Suffix ?? "null", this.Copies ?? "null", this.LabelCount, this.Collate, (object)this.Style ?? "null", this.LabelIdx, this.Uid ?? "null", (object)this.SeriesObject ?? "null", (object)this.HolderObject ?? "null", (object)this.TableInfo ?? "null", (this.Data != null) ? $"[{string.Join(", ", Data.Select(item => item != null ? string.Format(CultureInfo.InvariantCulture, "\"{0}\"", item) : "null"))}]" : "null", this.RuntimeId ?? "null", this.Error ?? "null");
		}
	}
}
