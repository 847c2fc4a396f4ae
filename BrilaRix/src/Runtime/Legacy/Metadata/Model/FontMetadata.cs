/*
 * Holds one font entry as plain settable values: an integer Id, a float size, and colour, family,
 * style, weight and decoration kept as strings that are not checked.
 */
namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class FontMetadata
    {
        #region Properties

        public int Id
        {
            get;
            set;
        }

        public string Color
        {
            get;
            set;
        }

        public float Size
        {
            get;
            set;
        }

        public string Family
        {
            get;
            set;
        }

        public string Style
        {
            get;
            set;
        }

        public string Weight
        {
            get;
            set;
        }

        public string Decoration
        {
            get;
            set;
        }

        #endregion
    }
}
