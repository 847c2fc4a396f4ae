/*
 * Reads an input element: after the generic item fields come the prompt, input data and output
 * strings, the prompt position, a base flag and the length.
 */
using BrilaRix.Runtime.Panmark.Model.General;
using BrilaRix.Runtime.Panmark.Archive;
using static BrilaRix.Runtime.Panmark.Utils.PanMarkEnumConverter;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class InputItem : GenericItem
    {
        public string Prompt;
        public string InputData;
        public string InputOutput;
        public int PropmptAt;
        public int Length;
        public Model.General.BaseFlags Base;

        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out Prompt);
            archive.Read(out InputData);
            archive.Read(out InputOutput);
            archive.Read(out PropmptAt);
            // In the stream the base flag sits between the prompt position and the length, which
            // differs from the field declaration order.
            Base = ReadBaseFlag(archive);
            archive.Read(out Length);
        }
    }
}
