/*
 * A WPF validation rule that checks a decimal against inch limits when Unit is Inches and against
 * millimetre limits for any other unit. On failure it returns the localized range message filled
 * in with the bounds it checked.
 */
namespace BrilaRix.Model.Validations
{
    using System.Windows.Controls;
    using System.Globalization;

    using BrilaRix.Resources.Localization.Messages;

    public class UnitDimensionRule : ValidationRule
    {
        public Unit Unit { get; set; }

        public decimal MinInches { get; set; }
		public decimal MaxInches { get; set; }

		public decimal MinMilmeters { get; set; }
        public decimal MaxMilmeters { get; set; }

        public override ValidationResult Validate(object value,
    			CultureInfo cultureInfo)
        {
            // The value must be a boxed decimal: unboxing throws InvalidCastException for a string
            // or a double, and NullReferenceException for null.
            decimal currentValue = (decimal)value;
            if (Unit.Inches.Equals(this.Unit))
			{
				// Both bounds are inclusive: with MinInches 0.5 and MaxInches 4, a value of 4
				// passes and 4.01 fails.
				if ((currentValue > this.MaxInches) || (currentValue < this.MinInches))
				{
					return new ValidationResult(false,
					  string.Format(Resources.ValueRange, this.MinInches, this.MaxInches));
				}
			}
			else 
			{
                if ((currentValue > MaxMilmeters) || (currentValue < this.MinMilmeters))
                {
                    return new ValidationResult(false,
                      string.Format(Resources.ValueRange, this.MinMilmeters, this.MaxMilmeters));
                }
            }
			return new ValidationResult(true, null);

        }
    }
}
