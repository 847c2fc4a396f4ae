// Stand-in for DevExpress.Mvvm's IDataErrorInfoHelper (DevExpress MVVM, not served here):
// the error text of one property, taken from its DataAnnotations validation attributes, and
// whether an IDataErrorInfo object reports any error.
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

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

        /// <summary>
        /// True when the object's Error text, or the error text its indexer gives for any of its
        /// public readable properties (indexers excluded), is not empty.
        /// </summary>
        public static bool HasErrors(this IDataErrorInfo owner)
        {
            if (owner == null)
                return false;
            if (!string.IsNullOrEmpty(owner.Error))
                return true;
            foreach (PropertyInfo property in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                if (!string.IsNullOrEmpty(owner[property.Name]))
                    return true;
            }
            return false;
        }
    }
}
