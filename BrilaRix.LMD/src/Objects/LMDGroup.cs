/*
 * Reads a group record as a count of child objects, each preceded by a one-byte type code. It
 * builds each child through getType, recursing for nested groups. Conversion flattens the tree
 * into one item list and adds a message for every nested group it descends into.
 */
using BrilaRix.Model.LabelNs;
using System;
using System.Collections.Generic;
using System.IO;

using BrilaRix.Model;

namespace BrilaRix.LMD.Objects {
    public class LMDGroup : LMDBaseReader {
        public int NumberOfObjects { get; set; }
        public LMDBaseReader[] objects { get; set; }

        public LMDGroup(BinaryReader rd) : base(rd) {
            Skip(7);
            // A 16-bit count; a zero count yields an empty group that adds no items.
            NumberOfObjects = Short();
            this.objects = new LMDBaseReader[NumberOfObjects];
            for (int i = 0; i < NumberOfObjects; i++) {
                var type = Byte();
                this.objects[i] = LMDBaseReader.getType(rd, (LMDType)type);
            }
        }

        internal void BrilaRixObject(ref List<ContentItem> items, ref Document document, ref LMDErrorList messages) {
            foreach (var lmdObject in this.objects) {
                if (lmdObject is LMDGroup) {
                    messages.Add("Groups are unsupported. Ignoring groups, processing label objects only.");
                    ((LMDGroup)lmdObject).BrilaRixObject(ref items, ref document, ref messages);
                } else {
                    items.Add(((LMDBaseObject)lmdObject).BrilaRixObject(ref document, ref messages));
                }
            }
        }
    }
}
