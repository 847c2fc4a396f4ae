/*
 * Creates a new, unopened EmbosSession for the given serial port name.
 */
namespace BrilaRix.PrintDoc.Embosser.Serial
{
    public class EmbosSessionFactory
    {
        public static EmbosSession NewEmbosSession(string portName)
        {
            return new EmbosSession(portName);
        }
    }
}
