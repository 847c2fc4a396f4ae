/*
 * Reads one label record: a flag byte, an optional length-prefixed background image, and then a
 * count of objects. Each object is preceded by a type byte that LMDBaseReader.getType uses to
 * build the matching reader. BrilaRixObject turns the objects, last first, into floating content
 * items, and it dispatches on the object's kind.
 */
using System.Collections.Generic;
using BrilaRix.LMD.Objects;
using System.Linq;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model;
using System.IO;

namespace BrilaRix.LMD
{
    public class LMDLabel : LMDBaseReader
    {
        public int NumberOfObjects { get; set; }
        public LMDBaseReader[] objects { get; set; }
        public byte[] BackgroundImage { get; set; }
        public LMDLabel(BinaryReader rd) : base(rd)
        {
            Skip(2);
            byte b1 = Byte();
            Skip(1);
            // Bit 1 of the first flag byte means an image follows: four skipped bytes, an Int
            // length, then that many bytes.
            if ((b1 & 2) == 2)
            {
                Skip(4);
                int l = Int();
                BackgroundImage = readBytes(l);
            }
            NumberOfObjects = Short();
            objects = new LMDBaseReader[NumberOfObjects];
            for (int i = 0; i < NumberOfObjects; i++)
            {
                b1 = Byte();
                objects[i] = LMDBaseReader.getType(rd, (LMDType)b1);
            }
        }
        internal Label BrilaRixObject(ref Model.Document document, bool individualLabels,
                                        int labelidx, ref LMDErrorList messages)
        {
            Label label = new Label();
            List<ContentItem> list = new List<ContentItem>();
            label.FloatingObjects = new List<ContentItem>();
            // Iterating in reverse makes FloatingObjects list the objects in the opposite order to
            // the file.
            foreach (LMDBaseReader LMDObject in objects.Reverse())
            {
                if (LMDObject is LMDGroup)
                {
                    LMDGroup target = (LMDGroup)LMDObject;
                    // The group writes its items into list, and the whole list is then appended.
                    target.BrilaRixObject(ref list, ref document, ref messages);
                    label.FloatingObjects.AddRange(list);
                }
                else if (LMDObject is LMDSequentialObject)
                {
                    // Sequential and barcode objects also receive the label index and the
                    // individual-design flag. A null result is dropped, as it is for the other
                    // kinds.
                    ContentItem tmp = ((LMDSequentialObject)LMDObject).BrilaRixObject(ref document, individualLabels, labelidx, ref messages);
                    if (tmp != null)
                    {
                        label.FloatingObjects.Add(tmp);
                    }
                }
                else if (LMDObject is LMDBarcodeObject)
                {
                    ContentItem tmp = ((LMDBarcodeObject)LMDObject).BrilaRixObject(ref document, individualLabels, labelidx, ref messages);
                    if (tmp != null)
                    {
                        label.FloatingObjects.Add(tmp);
                    }
                }
                else
                {

                    // Any other kind is cast to LMDBaseObject. A reader type not derived from it
                    // would throw InvalidCastException here.
                    ContentItem tmp = ((LMDBaseObject)LMDObject).BrilaRixObject(ref document, ref messages);
                    if (tmp != null)
                    {
                        label.FloatingObjects.Add(tmp);
                    }
                }
            }
            return label;
        }
    }
}
