/*
 * Reads a series element. After the generic item fields come a prompt flag, then base, direction
 * and case flags, and the copy count. Last come the step, start and stop strings and the text
 * placed before and after the value.
 */
using PanMarkArchive = BrilaRix.Runtime.Panmark.Archive.Archive;
using BrilaRix.Runtime.Panmark.Archive;
using static BrilaRix.Runtime.Panmark.Utils.PanMarkEnumConverter;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class SeriesItem : GenericItem
    {
        public bool PropmptOperator;
        public General.BaseFlags Base;
        public General.DirectionFlags Direction;
        public General.CaseFlags Case;
        public int Copies;
        public string StartValue;
        public string StepValue;
        public string StopValue;
        public string PreText;
        public string PostText;
        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out PropmptOperator);
            Base = ReadBaseFlag(archive);
            Direction = ReadDirectionFlag(archive);
            Case = ReadCaseFlag(archive);
            archive.Read(out Copies);
            // The step is stored before start and stop, whereas SeriesInfo reads start, stop,
            // step. Keep this order when editing.
            archive.Read(out StepValue);
            archive.Read(out StartValue);
            archive.Read(out StopValue);
            archive.Read(out PreText);
            archive.Read(out PostText);
        }
    }
}
