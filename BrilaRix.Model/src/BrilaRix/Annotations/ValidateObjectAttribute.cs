/*
 * Validates the object held in a property, or each element when the value is a collection, against
 * that object's own data annotations. Any errors are folded into one CompositeValidationResult
 * whose message names the property.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Annotations
{
    class ValidateObjectAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            ValidationContext vc;

            // For a collection, the loop stops after the first element that produces errors. Later
            // elements are not checked, and the result holds only that element's errors.
            if (value is IEnumerable)
            {
                foreach (var x in value as IEnumerable)
                {
                    vc = new ValidationContext(x, null, null);
                    Validator.TryValidateObject(x, vc, results, true);
                    if (results.Count > 0) break;
                }
            }
            else if (value != null)
            {
                // A null value is skipped, since the ValidationContext constructor rejects it.
                vc = new ValidationContext(value, null, null);
                Validator.TryValidateObject(value, vc, results, true);
            }

            if (results.Count > 0)
            {
                CompositeValidationResult compResult = new CompositeValidationResult($"Validation for {validationContext.DisplayName} failed!");
                results.ForEach(compResult.AddResult);

                return compResult;
            }
            else
            {
                return ValidationResult.Success;
            }
        }
    }
}
