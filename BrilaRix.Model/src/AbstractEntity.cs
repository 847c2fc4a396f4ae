/*
 * Gives model entities IDataErrorInfo validation: the error text for each property comes from
 * DevExpress's IDataErrorInfoHelper, while the object-level Error is always empty and left out of
 * JSON.
 */
using DevExpress.Mvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace BrilaRix.Model
{
    [Serializable]
    public abstract class AbstractEntity : IDataErrorInfo
    {
        public virtual string this[string columnName]
        {
            get
            {
                return IDataErrorInfoHelper.GetErrorText(this, columnName);
            }
        }

        [JsonIgnore]
        public virtual string Error
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
