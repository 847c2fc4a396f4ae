using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Globalization;
using DevExpress.Mvvm;

namespace BrilaRix.Model.DocumentNs
{
	[Serializable]
	public class TableSeriesInfo : RuntimeEntity, INotifyPropertyChanged
	{
		private bool _hDirection;
		private bool _vDirection;
		private bool _acrossTables;
		private SeriesDirection _direction;

		[JsonProperty("hDirection")]
		public bool HDirection
		{
			get => _hDirection;
			set
			{
				if (_hDirection == value)
					return;
				_hDirection = value;
				OnPropertyChanged("HDirection");
			}
		}

		[JsonProperty("vDirection")]
		public bool VDirection
		{
			get => _vDirection;
			set
			{
				if (_vDirection == value)
					return;
				_vDirection = value;
				OnPropertyChanged("VDirection");
			}
		}

		[JsonProperty("acrossTables")]
		public bool AcrossTables
		{
			get => _acrossTables;
			set
			{
				if (_acrossTables == value)
					return;
				_acrossTables = value;
				OnPropertyChanged("AcrossTables");
			}
		}

		[JsonConverter(typeof(StringEnumConverter))]
		[JsonProperty("direction")]
		public SeriesDirection Direction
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

		/// <summary>
		/// Initializes a new instance of the <see cref="TableSeriesInfo"/> class.
		/// </summary>
		public TableSeriesInfo()
		{ }


		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance.
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("Fody.ToString", "1.7.2.0")]
		public override string ToString()
        {
			return string.Format(CultureInfo.InvariantCulture, "{{T: \"TableSeriesInfo\", HDirection: {0}, VDirection: {1}, AcrossTables: {2}, Direction: \"{3}\", RuntimeId: \"{4}\", Error: \"{5}\"}}", this.HDirection, this.VDirection, this.AcrossTables, this.Direction, this.RuntimeId ?? "null", this.Error ?? "null");
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
