// Stand-in for two names of the IDAutomation NetAssembly library (IDAutomation.NetAssembly.DataMatrix
// and IDAutomation.NetAssembly.Pdf417.LabelHeightAlign; this is not the real library). 004's
// BarcodeUtil and BarcodeItemRenderer only import the namespace and declare aliases for these two
// names; they call no member of either, so neither has members here.
namespace IDAutomation.NetAssembly
{
    /// <summary>Named by a using-alias in 004; no member of it is called.</summary>
    public static class DataMatrix
    {
    }
}

namespace IDAutomation.NetAssembly.Pdf417
{
    /// <summary>Named by a using-alias in 004; no value of it is used.</summary>
    public enum LabelHeightAlign
    {
    }
}
