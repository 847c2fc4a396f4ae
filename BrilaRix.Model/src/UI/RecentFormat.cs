/*
 * Records a recently used pairing of a format name and a printer type name, stamped with the time
 * it was created. Two entries are equal when both names match; Created is left out of Equals,
 * GetHashCode and the operators, so the same pairing created twice still counts as one entry.
 */
using System;

namespace BrilaRix.Model.UI
{
    public class RecentFormat : IEquatable<RecentFormat>
    {
        public virtual string FormatName { get; set; }
        public virtual string PrinterTypeName { get; set; }

        public DateTime Created { get; set; }

        public RecentFormat()
        {
            // Only this constructor sets Created, and equality never reads it.
            Created = DateTime.Now;
        }

        private static bool EqualsInternal(RecentFormat left, RecentFormat right)
        {
            if (!Equals(left.FormatName, right.FormatName)) return false;
            if (!Equals(left.PrinterTypeName, right.PrinterTypeName)) return false;
            return true;
        }

        public virtual bool Equals(RecentFormat other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return EqualsInternal(this, other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a derived type never equals a
            // base instance through this overload.
            if (GetType() != obj.GetType()) return false;
            return EqualsInternal(this, (RecentFormat) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = FormatName != null ? FormatName.GetHashCode() : 0;
                // Both names feed the hash the same way Equals compares them, which keeps equal
                // entries on equal hashes.
                hash = (hash * 397) ^ (PrinterTypeName != null ? PrinterTypeName.GetHashCode() : 0);
                return hash;
            }
        }

        public static bool operator ==(RecentFormat left, RecentFormat right)
        {
            // object.Equals returns true when both sides are null and false when only one is,
            // before it calls the virtual Equals(object).
            return Equals(left, right);
        }

        public static bool operator !=(RecentFormat left, RecentFormat right)
        {
            return !Equals(left, right);
        }
    }
}
