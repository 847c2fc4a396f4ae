/*
 * Reads a series info: start, stop and step values as strings, then the copy count and maximum
 * length, then the shared info fields, and finally base, direction and case flags through
 * PanMarkEnumConverter.
 */
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class SeriesInfo : Info
    {
        public string StartValue;
        public string StopValue;
        public string StepValue;
        public int Copies;
        public int MaxLength;
        public General.BaseFlags Base;
        public General.DirectionFlags Direction;
        public General.CaseFlags Case;

        public override void Read(MfcArchive archive)
        {
            archive.Read(out StartValue);
            archive.Read(out StopValue);
            archive.Read(out StepValue);
            archive.Read(out Copies);
            archive.Read(out MaxLength);
            // The shared fields sit in the middle of the record, so this call must stay between
            // MaxLength and the flags.
            base.Read(archive);
            Base = PanMarkEnumConverter.ReadBaseFlag(archive);
            Direction = PanMarkEnumConverter.ReadDirectionFlag(archive);
            Case = PanMarkEnumConverter.ReadCaseFlag(archive);
        }

    }
}
