using BrilaRix.Model.Converters;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace BrilaRix.Model.LabelNs
{
    /// <summary>
    /// A plain text box with no fields of its own; it adds only visitor dispatch and a diagnostic
    /// string.
    /// </summary>
    [Serializable]
    public class TextboxItem : FloatingTextItem
    {
        public override void accept(IContentItemVisitor visitor)
        {
            visitor.visitTextboxItem(this);
        }

        public TextboxItem()
        {
        }

        /// <summary>
        /// Invariant culture keeps the numbers in this dump the same on any locale; the
        /// placeholders 0 to 21 must line up with the argument order.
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
        /// Same list rendering as the other text items: null becomes "null", an empty list becomes
        /// "[]", items are joined with ", ".
        /// </summary>
        private static string FormatContent(IEnumerable items)
        {
            if (items == null)
                return "null";
            var builder = new StringBuilder("[");
            var first = true;
            foreach (var item in items)
            {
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
