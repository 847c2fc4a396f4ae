using System;
using BrilaRix.Model.DB;
using FluentNHibernate.MappingModel;

namespace BrilaRix.Model.UI
{
	/// <summary>
	/// Equality and hash come from FormatName, PrinterTypeName and IsTemplate only.
	/// </summary>
	[Equals]
	public class FavoriteFormat : IEquatable<FavoriteFormat>
	{
		public virtual string FormatName { get; set; }
		public virtual string PrinterTypeName{ get; set; }
		public virtual bool IsTemplate { get; set; }
		
		/// <summary>
		/// Creation time never affects equality.
		/// </summary>
		[IgnoreDuringEquals]
		public DateTime Created { get; set; }

		public FavoriteFormat()
		{
			Created = DateTime.Now;
		}
	}
}
