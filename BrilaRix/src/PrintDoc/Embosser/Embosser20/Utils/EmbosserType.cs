/*
 * Embosser types, where PES197 is 0 and PES400 is 1.
 */
namespace BrilaRix.PrintDoc.Embosser.Embosser20.Utils
{
    public enum EmbosserType
    {
        PES197 = 0,
        PES400 = 1
    }
}
