/*
 * Reads a binary label-design file and converts it into a Model.Project. The constructor parses
 * the whole stream in one fixed sequence: the signature, a paper-type record chosen by a byte,
 * flag bytes, two guideline arrays and then the labels. Every helper reads from the same reader,
 * so reordering any Skip, Byte or Float call shifts all later fields. BrilaRixObject then builds
 * the documents, and each paper type takes a different path. Warnings about unsupported features
 * go into a new LMDErrorList, which is stored in messages on each conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaRix.LMD.Objects;
using BrilaRix.LMD.PaperTypes;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD
{
    public class LMDFile : LMDBaseReader
    {
        public LMDErrorList messages { get; set; }
        public string FileSignature { get; set; }
        public LMDPaperType paperType { get; set; }
        public bool IndividualLabelDesign { get; set; }
        public bool PageOrientationLandscape { get; set; }
        public bool LabelsReversed { get; set; }
        public bool PlaceLabelsVertically { get; set; }
        public LMDVerticalLine[] VerticalLines { get; set; }
        public LMDHorizontalLine[] HorizontalLines { get; set; }
        public LMDLabel[] labels { get; set; }

        BinaryReader rd;

        /// <summary>
        /// Opens the file with FileShare.ReadWrite so it can be read while another process has it
        /// open. The file is fully parsed, and the project built, before the using block disposes
        /// the reader.
        /// </summary>
        public static Model.Project ConvertLMDFile(string filename)
        {
            BinaryReader rd;
            using (rd = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                LMDFile file = new LMDFile(rd);
                return file.BrilaRixProject;
            }
        }


        /// <summary>
        /// Throws NotImplementedException for an unknown paper-type byte. Throws a general
        /// Exception if any bytes remain after the last label, so trailing data makes the whole
        /// file fail.
        /// </summary>
        public LMDFile(BinaryReader rd) : base(rd)
        {
            this.rd = rd;
            FileSignature = readStaticString(6);
            Skip(2);
            // The paper-type constructor goes on reading from the same reader, so its record must
            // sit exactly here in the stream.
            int pt = Byte();
            switch ((pt))
            {
                case 0:
                    paperType = new LMDPaperType0(rd);
                    break;
                case 1:
                    paperType = new LMDPaperType1(rd);
                    break;
                case 2:
                    paperType = new LMDPaperType2(rd);
                    break;
                default:
                    throw new NotImplementedException("Unknown paper type");
            }

            // Value 4 marks an individual design per label, and bit 0 marks landscape. The
            // landscape flag is copied onto the paper type because its conversion swaps page width
            // and height.
            byte bb = Byte();
            IndividualLabelDesign = (bb & 4) != 0;
            PageOrientationLandscape = (bb & 1) != 0;
            paperType.Landscape = PageOrientationLandscape;
            bb = Byte();
            // Only bit 0x10 of the second flag byte is used. The following byte contributes only
            // bit 0.
            LabelsReversed = (bb & 0x10) != 0;
            PlaceLabelsVertically = (Byte() & 1) != 0;

            Skip(9);
            // A zero count leaves VerticalLines null. BrilaRixObject uses that null to decide
            // whether to warn about guidelines. A single byte allows at most 255 entries of two
            // floats each.
            bb = Byte();
            if (bb != 0)
            {
                VerticalLines = new LMDVerticalLine[bb];
                for (int i = 0; i < bb; i++)
                {
                    VerticalLines[i] = new LMDVerticalLine();
                    VerticalLines[i].float1 = Float();
                    VerticalLines[i].float2 = Float();
                }
            }
            Skip(3);
            bb = Byte();
            if (bb != 0)
            {
                HorizontalLines = new LMDHorizontalLine[bb];
                for (int i = 0; i < bb; i++)
                {
                    HorizontalLines[i] = new LMDHorizontalLine();
                    HorizontalLines[i].float1 = Float();
                    HorizontalLines[i].float2 = Float();
                }
            }
            Skip(7);

            // The label count is read with Short, and exactly that many label records must follow.
            int number = Short();
            labels = new LMDLabel[number];

            for (int i = 0; i < number; i++)
            {
                labels[i] = new LMDLabel(rd);
            }
            // Comparing Length with Position needs a seekable stream, such as the FileStream
            // opened by ConvertLMDFile.
            if (rd.BaseStream.Length != rd.BaseStream.Position)
                throw new Exception("Unable to read to end of file. There are unknown bytes left.");

        }
        /// <summary>
        /// Each read of this property runs a fresh conversion, which builds a new Project and
        /// replaces messages.
        /// </summary>
        public Project BrilaRixProject { get { return BrilaRixObject(); } }
        /// <summary>
        /// Starts every document in millimetres, with Arial 12 and white label and paper colours
        /// (0x00FFFFFF). The format name comes from the paper type. The Page and Layout set here
        /// are replaced once the paper type resets the page.
        /// </summary>
        private Document NewDocument()
        {
            Document doc = new Document();
            doc.Format = new Format();
            doc.Format.Unit = Model.Unit.Millimeters;
            doc.Format.Name = this.paperType.FormatName;
            doc.Format.Page = new Page();
            doc.Format.Page.Layout = new Layout();
            doc.Format.Decoration = new Decoration() { Font = new Model.Font() { Name = "Arial", Size = 12.0f, Color = 0, Bold = false, Italics = false, Underline = false }, AutosizeContent = false, Flag = null, LabelBorder = true, LabelColor = 0x00FFFFFF, PaperColor = 0x00FFFFFF, WrapMode = WrapMode.NoWrap };
            return doc;
        }
        public Project BrilaRixObject()
        {
            LMDErrorList messages = new LMDErrorList();
            this.messages = messages;

            Project project = new Project();
            project.Documents = new List<Document>();

            // Paper type 2 gives one document holding a single 1x1 label. The label count is
            // checked only after the document has been set up, and any count other than 1 throws.
            if (paperType is LMDPaperType2)
            {
                Document doc = NewDocument();
                project.Documents.Add(doc);
                project.Documents[0].Labels = new List<Label>();
                ((LMDPaperType2)paperType).BrilaRixObject(doc, ref messages);
                if (doc.Format.Page.Layout == null)
                    doc.Format.Page.Layout = new Layout();
                // Overrides whatever layout the paper type left, so the page always holds one
                // cell.
                doc.Format.Page.Layout.Rows = doc.Format.Page.Layout.Columns = 1;
                if (labels.Count() != 1)
                    throw new NotSupportedException("More than one label with paper type 2 is unsupported");
                project.Documents[0].Labels.Add(labels[0].BrilaRixObject(ref doc, IndividualLabelDesign, 0, ref messages));
            }
            else if (paperType is LMDPaperType1)
            {
                // j runs alongside the labels, so the i-th label gets its own document built from
                // the i-th entry of the paper type's label data.
                int j = 0;
                foreach (LMDLabel l in labels)
                {
                    Document doc = NewDocument();
                    project.Documents.Add(doc);
                    ((LMDPaperType1)paperType).BrilaRixObject(j++, doc, ref messages);
                    if (doc.Format.Page.Layout == null)
                        doc.Format.Page.Layout = new Layout();
                    doc.Format.Page.Layout.Columns = doc.Format.Page.Layout.Rows = 1;
                    doc.Labels = new List<Label>();
                    doc.Labels.Add(l.BrilaRixObject(ref doc, IndividualLabelDesign, 0, ref messages));
                }
            }
            else
            {
                // Paper type 0 gives one grid document with numberColumns × numberRows cells. Each
                // cell adds one Label, so the document ends with rows×columns entries.
                Document doc = NewDocument();
                project.Documents.Add(doc);
                project.Documents[0].Labels = new List<Label>();
                ((LMDPaperType0)paperType).BrilaRixObject(doc, ref messages);
                LMDPaperType0 pt = (LMDPaperType0)paperType;
                if (doc.Format.Page.Layout == null)
                    doc.Format.Page.Layout = new Layout();
                doc.Format.Page.Layout.Columns = pt.numberColumns;
                doc.Format.Page.Layout.Rows = pt.numberRows;
                // Without individual design, exactly one label record is allowed, and it is reused
                // for every cell.
                if (!IndividualLabelDesign && labels.Count() != 1)
                    throw new NotSupportedException("More than one label with paper type 0 without individual labels is unsupported");
                // Caches the converted shared label. Without individual design the same Label
                // object is added to every cell and is converted only once.
                Label l = null;
                for (int r = 0; r < pt.numberRows; r++)
                {
                    for (int c = 0; c < pt.numberColumns; c++)
                    {
                        // With reversal, columns are read right to left. Example: 3 columns, r=1,
                        // c=0 picks record 1*3+(3-0-1)=5, while the index passed on stays the
                        // unreversed 3.
                        if (IndividualLabelDesign)
                            l = labels[r * pt.numberColumns + (LabelsReversed ? (pt.numberColumns - c - 1) : c)].BrilaRixObject(ref doc, IndividualLabelDesign, (r * pt.numberColumns) + c, ref messages);
                        else if (l == null)
                            l = labels[0].BrilaRixObject(ref doc, IndividualLabelDesign, 0, ref messages);
                        project.Documents[0].Labels.Add(l);
                    }
                }

            }
            // These warnings are added after conversion. Add ignores a text that is already in the
            // list.
            if (PlaceLabelsVertically)
                messages.Add("'PlaceLabelsVertically' is currently unsupported");
            if (VerticalLines != null || HorizontalLines != null)
                messages.Add("Horizontal and vertical guidelines are unsupported");
            return project;
        }
    }


    /// <summary>
    /// Holds the two floats read for each guideline. Conversion checks only whether guidelines
    /// exist, in order to report them.
    /// </summary>
    public class LMDLine
    {
        public float float1 { get; set; }
        public float float2 { get; set; }
    }
    public class LMDHorizontalLine : LMDLine { }
    public class LMDVerticalLine : LMDLine { }
}
