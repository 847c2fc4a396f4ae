/*
 * Pairs a class number with a flag saying whether that class is optional. The constructor sets
 * both, and both remain writable.
 */
namespace BrilaRix.Model.Tia
{
    public class ClassInfo
    {
        #region Construct

        public ClassInfo(int @class, bool optional)
        {
            this.Class = @class;
            this.Optional = optional;
        }

		#endregion

		#region Properties

        public int Class { get; set; }

        public bool Optional { get; set; }

		#endregion
    }
}
