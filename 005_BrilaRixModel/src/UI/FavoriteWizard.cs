using System;
using BrilaRix.Model.DB;
using FluentNHibernate.MappingModel;

namespace BrilaRix.Model.UI
{
	/// <summary>
	/// Two favourites are equal when ApplicationKey matches; the display name is ignored.
	/// </summary>
	[Equals]
	public class FavoriteWizard : IEquatable<FavoriteWizard>
	{
		[IgnoreDuringEquals]
		public virtual string ApplicationName { get; set; }
		
		/// <summary>
		/// The unique index keeps one favourite per application key.
		/// </summary>
		[Index("AppNameIndex", true)]
		public virtual string ApplicationKey { get; set; }
		
		[IgnoreDuringEquals]
		public DateTime Created { get; set; }

		public FavoriteWizard()
		{
			Created = DateTime.Now;
		}
	}
}
