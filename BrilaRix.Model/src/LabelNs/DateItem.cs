/*
 * Models a date field on a label as a floating text item, holding a date, a format pattern, a
 * preformatted string, a dynamic flag and an optional date offset that is switched by
 * EnableChangeDateBy. Every setter returns early when the new value equals the stored one, so
 * OnPropertyChanged fires only on a real change and carries the property's name. JSON names are
 * fixed by attributes, and the two string properties are serialized through HtmlSafeConverter. A
 * visitor reaches this type through accept, and ToString builds an invariant-culture, one-line
 * dump of this item's state and the inherited state.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using BrilaRix.Model.Converters;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class DateItem : FloatingTextItem
    {
        private DateTime date;
        private string format;
        private string formatedString;
        private bool dynamic;
        private bool enableChangeDateBy;
        private DateChange changeDateBy;

        [JsonProperty("date")]
        public DateTime Date
        {
            get { return date; }
            set
            {
                // Equals boxes both DateTime values and compares ticks only, so a value that
                // differs just in DateTimeKind counts as unchanged: it is neither stored nor
                // announced.
                if (Equals(date, value))
                    return;
                date = value;
                OnPropertyChanged("Date");
            }
        }

        [JsonProperty("format")]
        [JsonConverter(typeof (HtmlSafeConverter))]
        public string Format
        {
            get { return format; }
            set
            {
                // The ordinal comparison treats "d" and "D" as different; two nulls are equal, but
                // null and "" are not, so switching between them raises a notification.
                if (string.Equals(format, value, StringComparison.Ordinal))
                    return;
                format = value;
                OnPropertyChanged("Format");
            }
        }

        [JsonProperty("formatedString")]
        [JsonConverter(typeof (HtmlSafeConverter))]
        public string FormatedString
        {
            get { return formatedString; }
            set
            {
                if (string.Equals(formatedString, value, StringComparison.Ordinal))
                    return;
                formatedString = value;
                OnPropertyChanged("FormatedString");
            }
        }

        [JsonProperty("dynamic")]
        public bool Dynamic
        {
            get { return dynamic; }
            set
            {
                if (dynamic == value)
                    return;
                dynamic = value;
                OnPropertyChanged("Dynamic");
            }
        }

        [JsonProperty("enableChangeDateBy")]
        public bool EnableChangeDateBy
        {
            get { return enableChangeDateBy; }
            set
            {
                if (enableChangeDateBy == value)
                    return;
                enableChangeDateBy = value;
                OnPropertyChanged("EnableChangeDateBy");
            }
        }

        [JsonProperty("changeDateBy")]
        public DateChange ChangeDateBy
        {
            get { return changeDateBy; }
            set
            {
                if (changeDateBy == value)
                    return;
                changeDateBy = value;
                OnPropertyChanged("ChangeDateBy");
            }
        }

        /// <summary>
        /// Double dispatch: the visitor receives this item through its DateItem-specific method.
        /// </summary>
        public override void accept(IContentItemVisitor visitor)
        {
            visitor.visitDateItem(this);
        }

        public DateItem()
        {
        }

        public override string ToString()
        {
            // Date is converted to UTC before the round-trip "O" pattern, so a Local or
            // Unspecified date is read as local time and printed with a trailing Z.
            // Reference-typed values fall back to "null". The (object) casts give ?? a common type
            // with the string fallback.
            return string.Format(CultureInfo.InvariantCulture,
                "{{T: \"DateItem\", Date: \"{0:O}\", Format: \"{1}\", FormatedString: \"{2}\", Dynamic: {3}, EnableChangeDateBy: {4}, ChangeDateBy: {5}, Radius: {6}, Content: {7}, Autosize: {8}, Autostretch: {9}, NonPrintable: {10}, Inline: {11}, Opacity: {12}, FlipH: {13}, FlipV: {14}, Border: {15}, EditLockMode: {16}, Id: {17}, X: {18}, Y: {19}, Width: {20}, Height: {21}, Angle: {22}, Style: {23}, Uid: \"{24}\", RefCount: {25}, RuntimeId: \"{26}\", Error: \"{27}\"}}",
                Date.ToUniversalTime(),
                this.Format ?? "null",
                FormatedString ?? "null",
                Dynamic,
                EnableChangeDateBy,
                (object) ChangeDateBy ?? "null",
                Radius,
                FormatContent(Content),
                Autosize,
                Autostretch,
                NonPrintable,
                Inline,
                base.Opacity,
                FlipH,
                FlipV,
                (object) this.Border ?? "null",
                (object) this.EditLockMode ?? "null",
                Id,
                X,
                Y,
                Width,
                Height,
                Angle,
                (object) this.Style ?? "null",
                Uid ?? "null",
                RefCount,
                base.RuntimeId ?? "null",
                base.Error ?? "null");
        }

        /// <summary>
        /// Renders any sequence as a bracketed, comma-separated list of each element's
        /// invariant-culture text. For elements a and null the result is "[a, null]"; an empty
        /// sequence gives "[]", and a null sequence gives an unbracketed null.
        /// </summary>
        private static string FormatContent(IEnumerable items)
        {
            if (items == null)
                return "null";
            var builder = new StringBuilder("[");
            var first = true;
            foreach (var item in items)
            {
                // The separator goes before every element except the first, so no trailing comma
                // appears.
                if (!first)
                    builder.Append(", ");
                first = false;
                builder.Append(item != null ? string.Format(CultureInfo.InvariantCulture, "{0}", item) : "null");
            }
            builder.Append("]");
            return builder.ToString();
        }
    }
}
