/*
 * Label is a stored label: an optional position and size, inline content and floating objects,
 * layout flags, a border and an edit lock. Clone makes a copy that shares everything with the
 * source except the border. ToString walks all content through a visitor that builds a string.
 * IsEmpty decides emptiness from the inline content alone.
 */
using BrilaRix.Model.LabelNs;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    [Serializable]
    public class Label : PersistentEntity {
        public Label() {
            // The parameterless constructor starts with content and structure both unlocked, so a
            // label built this way never has a null EditLockMode.
            EditLockMode = new EditLockMode(false, false);
        }

        [JsonProperty("style")]
        public Style Style { get; set; }

        [JsonProperty("x")]
        public Nullable<float> X { get; set; }

        [JsonProperty("y")]
        public Nullable<float> Y { get; set; }

        [JsonProperty("width")]
        public Nullable<float> Width { get; set; }

        [JsonProperty("height")]
        public Nullable<float> Height { get; set; }

        [JsonProperty("lastOnPage")]
        public Nullable<bool> LastOnPage { get; set; }

        [JsonProperty("inlineContent")]
        public List<ContentItem> InlineContent { get; set; }

        [JsonProperty("floatingObjects")]
        public List<ContentItem> FloatingObjects { get; set; }

        [JsonProperty("autosize")]
        public bool Autosize { get; set; }

        [JsonProperty("autostretch")]
        public bool Autostretch { get; set; }

        [JsonProperty("wireMode")]
        public bool WireMode { get; set; }

        [JsonProperty("sameContentPrint")]
        public bool SameContentPrint { get; set; }

        [JsonProperty("border")]
        public Border Border;

        [JsonProperty("editLockMode")]
        public EditLockMode EditLockMode { get; set; }

        public virtual Label Clone() {
            // MemberwiseClone copies references, so the clone shares Style, EditLockMode and both
            // content lists with the original. A change to one list shows in both labels.
            Label res = (Label)this.MemberwiseClone();
            if(Border != null)
                res.Border = Border.Clone();
            return res;
        }

        public override string ToString() {
            // Each item writes itself into the visitor's builder through accept. Inline items come
            // first, then floating objects, all between "Label {" and "}".
            TextPartStringBuilder visitor = new TextPartStringBuilder();
            visitor.Result.Append("Label {");

            if (InlineContent != null)
                InlineContent.ForEach(i => i.accept(visitor));
            if (FloatingObjects != null)
                FloatingObjects.ForEach(i => i.accept(visitor));

            return visitor.Result.Append("}").ToString();
        }

        public bool IsEmpty() {
            // A label counts as empty when InlineContent is null, has no items, or every item
            // reports IsEmpty. Floating objects never make a label non-empty.
            return InlineContent == null || InlineContent.Count == 0 ? true : InlineContent.All(x => x.IsEmpty());
        }
    }
}
