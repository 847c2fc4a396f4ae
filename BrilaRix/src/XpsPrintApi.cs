using System.Runtime.InteropServices;

/// <summary>
/// The print job and job stream interfaces of XpsPrint.dll that StartXpsPrintJob hands back,
/// and the XPS object factory coclass. As in XpsApi.cs, parameterless void entries hold the
/// vtable slots of methods this code never calls.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("5AB89B06-8194-425F-AB3B-D7A96E350161")]
interface IXpsPrintJob
{
    void Cancel();
    void GetJobStatus(out XpsJobStatus jobStatus);
}

/// <summary>
/// XPS_JOB_STATUS: where the job stands once its completion event is set.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
struct XpsJobStatus
{
    public uint JobId;
    public int CurrentDocument;
    public int CurrentPage;
    public int CurrentPageTotal;
    public XpsJobCompletion Completion;
    public int JobStatus;
}

enum XpsJobCompletion
{
    InProgress = 0,
    Completed = 1,
    Cancelled = 2,
    Failed = 3
}

/// <summary>
/// ISequentialStream (Read, Write) followed by Close.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7A77DC5F-45D6-4DFF-9307-D8CB846347CA")]
interface IXpsPrintJobStream
{
    void Read();
    void Write([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, uint cb, out uint pcbWritten);
    void Close();
}

[ComImport, Guid("F9B2A685-A50D-4FC2-B764-B56E093EA0CA"), CoClass(typeof(XpsOMObjectFactoryClass))]
interface XpsOMObjectFactory : IXpsOMObjectFactory
{
}

[ComImport, Guid("E974D26D-3D9B-4D47-88CC-3872F2DC3585")]
class XpsOMObjectFactoryClass
{
}
