/*
 * Carries one value to be placed in a label, addressed in one of three ways: by label and object
 * index, as an inline paragraph part, or as a grouped entry keyed by group index. It can also hold
 * an optional parent whose data is sent instead of its own for inline items.
 */
using BrilaRix.Model.LabelNs;
using System;

namespace BrilaRix.CommonUtils
{
    public class InputData : ICloneable
    {
        public int GroupIndex { get; set; }

        public int LabelIndex { get; set; }

        public int ObjectIndex { get; set; }

        public int ParagraphIndex { get; set; }

        public object Data { get; set; }

        public ContentItem Item { get; set; }

        public bool Inline { get; set; }

        public bool Group { get; set; }

        public InputData Parent { get; set; }
    
        public InputData()
        {
        }

        public InputData(int labelIndex, int objectIndex, string data) : this()
        {
            LabelIndex = labelIndex;
            ObjectIndex = objectIndex;
            Data = data;
            Inline = false;
        }

        /// <summary>
        /// The part index is stored in ObjectIndex.
        /// </summary>
        public InputData(int labelIndex, int paragraphIndex, int partIndex, string data) : this()
        {
            LabelIndex = labelIndex;
            ObjectIndex = partIndex;
            ParagraphIndex = paragraphIndex;
            Data = data;
            Inline = true;
        }

        /// <summary>
        /// This is a shallow copy, so Data, Item and Parent stay shared with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
