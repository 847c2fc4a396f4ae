/*
 * Gives favourite records an identity based on their application key. The typed and object Equals,
 * the hash code and both operators all come down to one key comparison, so sets and lookups treat
 * records with the same key as the same favourite.
 */
using System;
using BrilaRix.Model.DB;
using FluentNHibernate.MappingModel;

namespace BrilaRix.Model.UI
{
	/// <summary>
	/// Two favourites are equal when ApplicationKey matches; the display name is ignored.
	/// </summary>
	public class FavoriteWizard : IEquatable<FavoriteWizard>
	{
		public virtual string ApplicationName { get; set; }
		
		/// <summary>
		/// The unique index keeps one favourite per application key.
		/// </summary>
		[Index("AppNameIndex", true)]
		public virtual string ApplicationKey { get; set; }
		
		public DateTime Created { get; set; }

		public FavoriteWizard()
		{
			Created = DateTime.Now;
		}

		public virtual bool Equals(FavoriteWizard other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// This is a case-sensitive string comparison, and two null keys count as equal.
			return Equals(ApplicationKey, other.ApplicationKey);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// An instance of a derived type never equals a base instance, even with the same key.
			if (GetType() != obj.GetType()) return false;
			return Equals((FavoriteWizard) obj);
		}

		public override int GetHashCode()
		{
			// A null key hashes to 0, which fits with Equals treating null keys as equal.
			return ApplicationKey?.GetHashCode() ?? 0;
		}

		public static bool operator ==(FavoriteWizard left, FavoriteWizard right)
		{
			// object.Equals handles null on either side and then calls the override, so this does
			// not recurse into ==.
			return Equals(left, right);
		}

		public static bool operator !=(FavoriteWizard left, FavoriteWizard right)
		{
			return !Equals(left, right);
		}
	}
}
