/*
 * An identifier record made of a string dictionary of values, an id, a standard name, class and
 * identifier records, a from/to range and a pattern. Every property notifies on change. Clone
 * copies the dictionary but shares the Record instances. Equality and hashing cover every
 * property, including the Values entries in enumeration order, and the == and != operators route
 * through object.Equals, so they follow the same rules and accept nulls.
 */
namespace BrilaRix.Model.Tia
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;


using BrilaRix.Runtime;
	using System.Collections;

	public class Tia606B : ICloneable, INotifyPropertyChanged, IEquatable<Tia606B>
	{
		#region Fields

		private IDictionary<string, string> values;
		private int id;
		private string standard;
		private Record className;
		private Record identifier;
		private string rangeFrom;
		private string rangeTo;
		private string pattern;

        #endregion

        #region Construct

        /// <summary>
        /// Standard starts as Tia606BManager.ANSI and Values as an empty dictionary rather than
        /// null.
        /// </summary>
        public Tia606B()
        {
            Standard = Tia606BManager.ANSI;
            this.Values = new Dictionary<string, string>();
        }
        #endregion

        #region Properties

        public IDictionary<string, string> Values
		{
			get
			{
                return this.values;
            }
			set
			{
				// This is a reference comparison: assigning a different dictionary with the same
				// entries counts as a change, while edits made inside the current dictionary raise
				// nothing.
				if (this.values != value)
				{
                    this.values = value;
					this.OnPropertyChanged(nameof(this.Values));
				}
			}
		}

		public int Id
		{
			get
			{
                return this.id;
            }
			set
			{
				if (this.id != value)
				{
                    this.id = value;
					this.OnPropertyChanged(nameof(Id));
				}
			}
		}

		public string Standard
		{
			get
			{
                return this.standard;
            }
			set
			{
                // The comparison is ordinal, so values that differ only in letter case count as a
                // change; RangeFrom, RangeTo and Pattern use the same rule.
                if (string.Equals(this.standard, value, StringComparison.Ordinal))
				{
					return;
				}

                this.standard = value;
                this.OnPropertyChanged(nameof(this.Standard));
			}
		}

		public Record ClassName
		{
			get
			{
                return this.className;
            }
			set
			{
				// The != used here is Record's own operator if it declares one, otherwise
				// reference inequality.
				if (this.className != value)
				{
                    this.className = value;
					this.OnPropertyChanged(nameof(this.ClassName));
				}
			}
		}

		public Record Identifier
		{
			get
			{
                return this.identifier;
            }
			set
			{
				if (this.identifier != value)
				{
                    this.identifier = value;
					this.OnPropertyChanged(nameof(this.Identifier));
				}
			}
		}

		public string RangeFrom
		{
			get
			{
                return this.rangeFrom;
            }
			set
			{
                if (string.Equals(this.rangeFrom, value, StringComparison.Ordinal))
					{
						return;
					}
					
                    this.rangeFrom = value;
					this.OnPropertyChanged(nameof(this.RangeFrom));
				
			}
		}

		public string RangeTo
		{
			get
			{
                return this.rangeTo;
            }
			set
			{
                if (string.Equals(this.rangeTo, value, StringComparison.Ordinal))
				{
					return;
				}
					
                    this.rangeTo = value;
					this.OnPropertyChanged(nameof(this.RangeTo));
				
			}
		}

		public string Pattern
		{
			get
			{
                return this.pattern;
            }
			set
			{
                if (string.Equals(this.pattern, value, StringComparison.Ordinal))
				{
					return;
				}

                this.pattern = value;
                this.OnPropertyChanged(nameof(this.Pattern));
			}
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Values is copied into a new Dictionary, so editing the clone's entries leaves the
		/// original untouched, while ClassName and Identifier point at the same Record objects.
		/// Values must not be null here, because the Dictionary copy constructor rejects null.
		/// </summary>
		public object Clone()
		{
			return new Tia606B
				{
					Id = this.Id,
					Standard = this.Standard,
					ClassName = this.ClassName,
					Identifier = this.Identifier,
					RangeFrom = this.RangeFrom,
					RangeTo = this.RangeTo,
					Pattern = this.Pattern,
					Values = new Dictionary<string, string>(this.Values)
				};
		}

		#endregion

		#region Equality Members

		/// <summary>
		/// If either side's Values is null, the dictionaries match only when both are null.
		/// Otherwise SequenceEqual compares key/value pairs position by position, so two
		/// dictionaries holding the same entries can still compare unequal if they enumerate in a
		/// different order.
		/// </summary>
		private static bool EqualsInternal(Tia606B left, Tia606B right)
		{
			var valuesEqual = left.Values == null || right.Values == null
				? left.Values == null && right.Values == null
				: left.Values.SequenceEqual(right.Values);
			if (!valuesEqual)
			{
				return false;
			}

			// object.Equals on strings falls through to string.Equals, an ordinal comparison that
			// matches the setters; the Record properties use Record's Equals.
			return left.Id == right.Id
				&& object.Equals(left.Standard, right.Standard)
				&& object.Equals(left.ClassName, right.ClassName)
				&& object.Equals(left.Identifier, right.Identifier)
				&& object.Equals(left.RangeFrom, right.RangeFrom)
				&& object.Equals(left.RangeTo, right.RangeTo)
				&& object.Equals(left.Pattern, right.Pattern);
		}

		/// <summary>
		/// This typed overload skips the exact-type check made in Equals(object), so it compares
		/// fields even when other is a derived type.
		/// </summary>
		public virtual bool Equals(Tia606B other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return EqualsInternal(this, other);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The runtime types must match exactly; an instance of a subclass is never equal to a
			// plain Tia606B through this overload.
			if (this.GetType() != obj.GetType())
			{
				return false;
			}

			return EqualsInternal(this, (Tia606B)obj);
		}

		/// <summary>
		/// Each field is folded in by multiplying the running hash by 397 and XOR-ing in the
		/// field's hash, with unchecked arithmetic so overflow wraps around. Values entries are
		/// folded in enumeration order, matching the order-sensitive equality. The result depends
		/// on mutable properties, so an instance changed while stored in a hashed collection gets a
		/// new hash.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hash = 0;
				if (this.Values != null)
				{
					foreach (var item in this.Values)
					{
						hash = (hash * 397) ^ item.GetHashCode();
					}
				}

				// Example: with Values empty and Id 5, the hash becomes (0 * 397) ^ 5 = 5, and the
				// next step starts from 5 * 397 = 1985 XOR the Standard hash, or 0 when Standard
				// is null.
				hash = (hash * 397) ^ this.Id;
				hash = (hash * 397) ^ (this.Standard == null ? 0 : this.Standard.GetHashCode());
				hash = (hash * 397) ^ (this.ClassName == null ? 0 : this.ClassName.GetHashCode());
				hash = (hash * 397) ^ (this.Identifier == null ? 0 : this.Identifier.GetHashCode());
				hash = (hash * 397) ^ (this.RangeFrom == null ? 0 : this.RangeFrom.GetHashCode());
				hash = (hash * 397) ^ (this.RangeTo == null ? 0 : this.RangeTo.GetHashCode());
				hash = (hash * 397) ^ (this.Pattern == null ? 0 : this.Pattern.GetHashCode());
				return hash;
			}
		}

		/// <summary>
		/// object.Equals returns true when both are null or the same reference, false when only one
		/// is null, and otherwise calls the overridden Equals(object).
		/// </summary>
		public static bool operator ==(Tia606B left, Tia606B right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(Tia606B left, Tia606B right)
		{
			return !object.Equals(left, right);
		}

		#endregion

		#region Overridden members

		/// <summary>
		/// Builds a JSON-like text in which each Values pair is printed through KeyValuePair's
		/// ToString and wrapped in quotes, so {"a": "1"} appears as ["[a, 1]"]. Null string
		/// properties print as "null" inside quotes, while the Record properties are printed
		/// unquoted. The doubled braces in the format string produce literal braces.
		/// </summary>
		public override string ToString()
		{
			var valuesText = this.Values == null
				? "null"
				: "[" + string.Join(", ", this.Values.Select(v => string.Format(CultureInfo.InvariantCulture, "\"{0}\"", v))) + "]";

			return string.Format(
				CultureInfo.InvariantCulture,
				"{{T: \"Tia606B\", Values: {0}, Id: {1}, Standard: \"{2}\", ClassName: {3}, Identifier: {4}, RangeFrom: \"{5}\", RangeTo: \"{6}\", Pattern: \"{7}\"}}",
				valuesText,
				this.Id,
				this.Standard ?? "null",
				(object)this.ClassName ?? "null",
				(object)this.Identifier ?? "null",
				this.RangeFrom ?? "null",
				this.RangeTo ?? "null",
				this.Pattern ?? "null");
		}

		#endregion

		#region Events Implementers

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The delegate is copied to a local so the null check and the call act on the same handler
		/// list.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			var h = this.PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
