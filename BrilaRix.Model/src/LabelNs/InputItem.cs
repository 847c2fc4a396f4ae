/*
 * Models a named input field on a label as a floating text item, holding its current value, an
 * alphanumeric flag, a group flag and an optional length restriction made of a nullable type and
 * an integer limit. Each setter compares the new value with the stored one and returns early when
 * they match, so OnPropertyChanged is raised only for real changes. RestrictLengthType is
 * serialized under the JSON name "restrictionLengthType" through
 * RestrictionLengthTypeEnumConverter. A visitor reaches this type through accept, and ToString
 * writes an invariant-culture diagnostic line.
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
    public class InputItem : FloatingTextItem
    {
        private string name;
        private string value;
        private bool alphanum;
        private bool eachInGroup;
        /// <summary>
        /// Nullable, so "no restriction type chosen" is kept apart from every enum member.
        /// </summary>
        private RestrictionLengthType? restrictLengthType;
        private int restrictionLengthValue;

        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [JsonProperty("value")]
        public string Value
        {
            // A getter has no implicit value parameter, so here value is the field.
            get { return value; }
            set
            {
                // The field shares its name with the setter's implicit parameter, so this.value
                // must be used for the field; a bare value would compare the argument with itself.
                if (string.Equals(this.value, value, StringComparison.Ordinal))
                    return;
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        [JsonProperty("alphanum")]
        public bool Alphanum
        {
            get { return alphanum; }
            set
            {
                if (alphanum == value)
                    return;
                alphanum = value;
                OnPropertyChanged("Alphanum");
            }
        }

        [JsonProperty("eachInGroup")]
        public bool EachInGroup
        {
            get { return eachInGroup; }
            set
            {
                if (eachInGroup == value)
                    return;
                eachInGroup = value;
                OnPropertyChanged("EachInGroup");
            }
        }

        [JsonConverter(typeof (RestrictionLengthTypeEnumConverter))]
        [JsonProperty("restrictionLengthType")]
        public RestrictionLengthType? RestrictLengthType
        {
            get { return restrictLengthType; }
            set
            {
                // Equals on the boxed nullables treats two nulls as equal and null versus any set
                // member as a change.
                if (Equals(restrictLengthType, value))
                    return;
                restrictLengthType = value;
                OnPropertyChanged("RestrictLengthType");
            }
        }

        [JsonProperty("restrictionLengthValue")]
        public int RestrictionLengthValue
        {
            get { return restrictionLengthValue; }
            set
            {
                if (restrictionLengthValue == value)
                    return;
                restrictionLengthValue = value;
                OnPropertyChanged("RestrictionLengthValue");
            }
        }

        public override void accept(IContentItemVisitor visitor)
        {
            // Double dispatch into the visitor's InputItem-specific method.
            visitor.visitInputItem(this);
        }

        public InputItem()
        {
        }

        public override string ToString()
        {
            // RestrictLengthType has no null fallback: a null nullable boxes to null, and
            // string.Format writes it as empty text, giving "RestrictLengthType: ,".
            return string.Format(CultureInfo.InvariantCulture,
                "{{T: \"InputItem\", Name: \"{0}\", Value: \"{1}\", Alphanum: {2}, EachInGroup: {3}, RestrictLengthType: {4}, RestrictionLengthValue: {5}, Radius: {6}, Content: {7}, Autosize: {8}, Autostretch: {9}, NonPrintable: {10}, Inline: {11}, Opacity: {12}, FlipH: {13}, FlipV: {14}, Border: {15}, EditLockMode: {16}, Id: {17}, X: {18}, Y: {19}, Width: {20}, Height: {21}, Angle: {22}, Style: {23}, Uid: \"{24}\", RefCount: {25}, RuntimeId: \"{26}\", Error: \"{27}\"}}",
                Name ?? "null",
                Value ?? "null",
                Alphanum,
                EachInGroup,
                RestrictLengthType,
                RestrictionLengthValue,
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
        /// Same list rendering as the other label items: "[a, null]" for those two elements, "[]"
        /// when empty, null when the sequence is null.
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
