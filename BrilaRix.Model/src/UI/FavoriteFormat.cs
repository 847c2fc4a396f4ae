/*
 * Holds a favorite print format: a format name, a printer type name and a template flag, plus a
 * creation time set on construction. Equality, hashing, == and != all use only the three
 * descriptive fields, so instances can serve as set members or dictionary keys.
 */
using System;
using BrilaRix.Model.DB;
using FluentNHibernate.MappingModel;

namespace BrilaRix.Model.UI
{
	public class FavoriteFormat : IEquatable<FavoriteFormat>
	{
		public virtual string FormatName { get; set; }
		public virtual string PrinterTypeName{ get; set; }
		public virtual bool IsTemplate { get; set; }
		
		/// <summary>
		/// Left out of equality and hashing, so two favorites created at different times still
		/// compare equal.
		/// </summary>
		public DateTime Created { get; set; }

		public FavoriteFormat()
		{
			Created = DateTime.Now;
		}
		private static bool EqualsInternal(FavoriteFormat left, FavoriteFormat right)
		{
			return Equals(left.FormatName, right.FormatName)
				&& Equals(left.PrinterTypeName, right.PrinterTypeName)
				&& left.IsTemplate == right.IsTemplate;
		}

		public virtual bool Equals(FavoriteFormat other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return EqualsInternal(this, other);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (GetType() != obj.GetType()) return false;
			return EqualsInternal(this, (FavoriteFormat) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hash = FormatName?.GetHashCode() ?? 0;
				hash = hash * 397 ^ (PrinterTypeName?.GetHashCode() ?? 0);
				return hash * 397 ^ IsTemplate.GetHashCode();
			}
		}

		/// <summary>
		/// Static object.Equals handles a null on either side before calling the virtual Equals.
		/// </summary>
		public static bool operator ==(FavoriteFormat left, FavoriteFormat right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(FavoriteFormat left, FavoriteFormat right)
		{
			return !Equals(left, right);
		}
	}
}
