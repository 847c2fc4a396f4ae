using System.ComponentModel;

namespace BrilaRix.Model
{
    /// <summary>
    /// BaseType is used to determine, what kind of values, the variable
    /// class can contain
    /// </summary>
    public enum BaseType
    {
        /// <summary>
        /// Description text matches the member name; code reading Description attributes gets these
        /// strings.
        /// </summary>
        [Description("Alpha")]
        Alpha = 0,

        [Description("Octal")]
        Octal = 1,

        /// <summary>
        /// Numeric values are explicit, so stored or serialized numbers stay stable if members are
        /// reordered.
        /// </summary>
        [Description("Numeric")]
        Numeric = 2
    };
}
