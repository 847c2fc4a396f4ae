/*
 * Embosser models with the same numbers as EmbosserType: PES197 is 0 and PES400 is 1.
 */
namespace BrilaRix.PrintDoc.Embosser.Model
{
    public enum EmbosserModel
    {
        PES197 = 0,
        PES400 = 1
    }
}
