// Stand-in for DevExpress.Mvvm's IDataErrorInfoHelper (DevExpress is not served here):
// the error text of one property, taken from its DataAnnotations validation attributes.
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace DevExpress.Mvvm
{
    public static class IDataErrorInfoHelper
    {
        public static string GetErrorText(object owner, string propertyName)
        {
            var property = owner?.GetType().GetProperty(propertyName);
            if (property == null)
                return string.Empty;
            var results = new List<ValidationResult>();
            var context = new ValidationContext(owner) { MemberName = propertyName };
            Validator.TryValidateProperty(property.GetValue(owner), context, results);
            return string.Join(" ", results.Select(r => r.ErrorMessage));
        }
    }
}
