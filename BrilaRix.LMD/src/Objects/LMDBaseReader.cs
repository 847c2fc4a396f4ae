/*
 * Provides the shared cursor over one BinaryReader that every LMD object parser reads from, plus
 * the conversions those parsers share. getType reads no bytes itself: it picks the parser for a
 * type code already read, and that parser's constructor consumes its record, leaving the stream at
 * the next object. The field readers all advance the same stream, so callers must request fields
 * in exact file order. The static helpers turn millimetres into points, alignments into text-align
 * names and line patterns into pen patterns, adding messages for lossy conversions.
 */
using BrilaRix.Model.LabelNs;
using System;
using System.IO;
using System.Text;

namespace BrilaRix.LMD.Objects {
    public abstract class LMDBaseReader {
        private BinaryReader bReader;

        /// <summary>
        /// An unknown type code throws NotImplementedException naming that code.
        /// </summary>
        public static LMDBaseReader getType(BinaryReader rd, LMDType type) {
            switch (type) {
                case LMDType.GROUP:
                    return new LMDGroup(rd);
                case LMDType.LINE:
                    return new LMDLineObject(rd);
                case LMDType.TEXT:
                    return new LMDTextObject(rd);
                case LMDType.BOX:
                    return new LMDSquareObject(rd);
                case LMDType.CIRCLE:
                    return new LMDCircleObject(rd);
                case LMDType.IMAGE:
                    return new LMDImageObject(rd);
                case LMDType.OLE:
                    return new LMDOleObject(rd);
                case LMDType.SEQUENTIALNUMBER:
                    return new LMDSequentialObject(rd);
                case LMDType.BARCODE:
                    return new LMDBarcodeObject(rd);
                case LMDType.CIRCULARTEXT:
                    return new LMDCircularTextObject(rd);
                case LMDType.GRID:
                    return new LMDGridObject(rd);
                default:
                    throw new NotImplementedException("Unknown object type " + type.ToString());
            }
        }

        public LMDBaseReader(BinaryReader bReader) {
            this.bReader = bReader;
        }

        /// <summary>
        /// Reads four bytes. A fourth byte of 0x1F yields null, which callers treat as no colour.
        /// Otherwise the first three bytes pack with the first byte highest, so 12 34 56 xx gives
        /// 0x123456.
        /// </summary>
        protected Int32? Color() {
            var buff = readBytes(4);
            if (buff[3] == 0x1f) //magic
                return null;
            return (buff[0] << 16) | (buff[1] << 8) | buff[2];
        }

        protected int Int() {
            return bReader.ReadInt32();
        }

        protected short Short() {
            return bReader.ReadInt16();
        }

        /// <summary>
        /// Stored values are 32-bit integers in hundredths; for example, 1250 becomes 12.5.
        /// </summary>
        protected float Float() {
            float nn = ((float)bReader.ReadInt32() / 100.0f);
            return nn;
        }

        protected byte Byte() {
            return bReader.ReadByte();
        }

        protected byte[] readBytes(int numberOfBytes) {
            return bReader.ReadBytes(numberOfBytes);
        }

        /// <summary>
        /// Consumes and discards number bytes; the values of those bytes do not change how far the
        /// stream advances.
        /// </summary>
        protected void Skip(int number) {
            var buff = bReader.ReadBytes(number);
            foreach (var b in buff) {
                if (b != 0) {
                    return;
                }
            }
        }

        protected string readStaticString(int nBytes) {
            var buff = bReader.ReadBytes(nBytes);
            return Encoding.Default.GetString(buff);
        }

        /// <summary>
        /// A length-prefixed string: a 32-bit byte count, then that many bytes decoded with
        /// Encoding.Default.
        /// </summary>
        protected string readVariableString() {
            int nBytes = Int();
            var buff = bReader.ReadBytes(nBytes);
            return Encoding.Default.GetString(buff);
        }

        /// <summary>
        /// A 16-bit count followed by that many length-prefixed strings; a zero count gives an
        /// empty array.
        /// </summary>
        protected string[] readVariablesStrings() {
            short numberOfStrings = Short();
            string[] ret = new string[numberOfStrings];
            for (int i = 0; i < numberOfStrings; i++) {
                ret[i] = readVariableString();
            }
            return ret;
        }


        // The text-align names that the program reads.
        public static string TextAlign(EAlignment alignment) {
            // BLOCK becomes "justify", and any other value uses its lower-cased enum name; for
            // example, CENTER gives "center".
            return alignment == EAlignment.BLOCK ? "justify" : alignment.ToString().ToLower();
        }

        /// <summary>
        /// 360/127 equals 72/25.4, the number of points per millimetre, so 25.4 mm gives 72 pt.
        /// </summary>
        public static float MilliMetersToPoints(float mm) {
            return mm * 360.0f / 127.0f;
        }
        /// <summary>
        /// Averages the two radii, so 4 and 6 give 5, and adds a message when they differ.
        /// </summary>
        public static float RadiusTwoToOne(float height, float width, ref LMDErrorList messages) {
            if (height != width)
                messages.Add("Border radius with different heights and widths are unsupported. Setting to closest possible circular corner.");
            return (height + width) / 2.0f;
        }

        /// <summary>
        /// Dash-dot styles degrade to Dashed with a message; NONE, SOLID and any other value give
        /// Solid.
        /// </summary>
        public static PenPattern LinePatternToPenPattern(ELinePattern pattern, ref LMDErrorList messages) {
            switch (pattern) {
                case ELinePattern.DASHED:
                    return PenPattern.Dashed;
                case ELinePattern.DASHDOT:
                    messages.Add("Line pattern 'dash-dot' unsupported. Converted to 'dash'");
                    return PenPattern.Dashed;
                case ELinePattern.DASHTWODOTS:
                    messages.Add("Line pattern 'dash-dot-dot' unsupported. Converted to 'dash'");
                    return PenPattern.Dashed;
                case ELinePattern.DOTTED:
                    return PenPattern.Dotted;
                case ELinePattern.NONE:
                    return PenPattern.Solid;
                case ELinePattern.SOLID:
                    return PenPattern.Solid;
                default:
                    return PenPattern.Solid;
            }
        }


    }
}
