/*
 * Holds the settings of one numbering series as plain properties with no validation or behaviour.
 * The identifier is an integer Uid. Start, Stop, Prefix and Suffix are strings, Step, Copies and
 * RangeId are integers, and Ascending, Collate and IsBarcode are flags.
 */
using BrilaRix.Model.DocumentNs;
using System;

namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class SeriesMetadata
    {
        public int Uid
        {
            get;
            set;
        }

        public Boolean Ascending
        {
            get;
            set;
        }

        public SeriesType Type
        {
            get;
            set;
        }

        public int Copies
        {
            get;
            set;
        }

        public Boolean Collate
        {
            get;
            set;
        }

        public string Start
        {
            get;
            set;
        }

        public string Stop
        {
            get;
            set;
        }

        public int Step
        {
            get;
            set;
        }

        public string Prefix
        {
            get;
            set;
        }

        public string Suffix
        {
            get;
            set;
        }

        public Boolean IsBarcode
        {
            get;
            set;
        }

        public int RangeId
        {
            get;
            set;
        }
    }
}
