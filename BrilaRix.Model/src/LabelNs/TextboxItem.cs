/*
 * Represents a text box item as a floating text item that can also act as a placeholder through
 * IPlaceholderCompatible. The title, placeholder descriptor and placeholder flag are stored and
 * serialized under fixed JSON names. Each setter raises OnPropertyChanged only when the value
 * really changes, using ordinal comparison for strings. A visitor reaches this type through
 * accept, and ToString writes an invariant-culture line of the inherited layout and style state.
 */
using BrilaRix.Model.Converters;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace BrilaRix.Model.LabelNs
{
    /// <summary>
    /// A plain text box; besides visitor dispatch and a diagnostic string it adds only the
    /// placeholder fields (title, descriptor, flag) that a smart import fills.
    /// </summary>
    [Serializable]
    public class TextboxItem : FloatingTextItem, IPlaceholderCompatible
    {
        /// <summary>
        /// Double dispatch into the visitor's TextboxItem-specific method.
        /// </summary>
        public override void accept(IContentItemVisitor visitor)
        {
            visitor.visitTextboxItem(this);
        }

        public TextboxItem()
        {
        }

        private string _title;

        [JsonProperty("title")]
        public string Title {
            get { return _title; }
            set {
                // Ordinal comparison: a change in case alone counts as a change, and null versus
                // "" does too.
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _placeholderDescriptor;

        [JsonProperty("placeholderDescriptor")]
        public string PlaceholderDescriptor {
            get { return _placeholderDescriptor; }
            set {
                if (string.Equals(_placeholderDescriptor, value, StringComparison.Ordinal)) return;
                _placeholderDescriptor = value;
                OnPropertyChanged("PlaceholderDescriptor");
            }
        }

        /// <summary>
        /// Defaults to false, so a new text box is not a placeholder until this is set.
        /// </summary>
        private bool _isPlaceholder;

        [JsonProperty("isPlaceholder")]
        public bool IsPlaceholder {
            get { return _isPlaceholder; }
            set {
                if (_isPlaceholder == value) return;
                _isPlaceholder = value;
                OnPropertyChanged("IsPlaceholder");
            }
        }

        /// <summary>
        /// Only inherited state is printed: Title, PlaceholderDescriptor and IsPlaceholder do not
        /// appear in this dump. Reference-typed values fall back to "null".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{{T: \"TextboxItem\", Radius: {0}, Content: {1}, Autosize: {2}, Autostretch: {3}, NonPrintable: {4}, Inline: {5}, Opacity: {6}, FlipH: {7}, FlipV: {8}, Border: {9}, EditLockMode: {10}, Id: {11}, X: {12}, Y: {13}, Width: {14}, Height: {15}, Angle: {16}, Style: {17}, Uid: \"{18}\", RefCount: {19}, RuntimeId: \"{20}\", Error: \"{21}\"}}",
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
        /// Produces "[a, b]" from the items' invariant-culture text, "null" for a null element,
        /// "[]" for an empty sequence, and null for a null sequence.
        /// </summary>
        private static string FormatContent(IEnumerable items)
        {
            if (items == null)
                return "null";
            var builder = new StringBuilder("[");
            var first = true;
            foreach (var item in items)
            {
                // The separator is added before every element except the first, so the list has no
                // trailing comma.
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
