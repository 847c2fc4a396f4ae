/*
 * COM interop declarations for the Windows XPS Object Model and XpsPrint. They cover a factory
 * that loads an XPS package from a file, a package that writes itself to a stream, and the
 * StartXpsPrintJob entry point that opens a print job and its document stream. Used together, they
 * let a file be loaded as a package, a job be started on a printer, and the package be written
 * into the job's document stream.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("F9B2A685-A50D-4FC2-B764-B56E093EA0CA")]
interface IXpsOMObjectFactory
{
    /// <summary>
    /// The parameterless methods only hold vtable slots in order. COM calls by slot position, so
    /// removing or reordering any of them would send CreatePackageFromFile to the wrong native
    /// method.
    /// </summary>
    void CreatePackage();

    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.Interface)]
    IXpsOMPackage CreatePackageFromFile(
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPWStr)] string filename,
        bool reuseObjects);
    void CreatePackageFromStream();
    void CreateStoryFragmentsResource();
    void CreateDocumentStructureResource();
    void CreateSignatureBlockResource();
    void CreateRemoteDictionaryResource();
    void CreateRemoteDictionaryResourceFromStream();
    void CreatePartResources();
    void CreateDocumentSequence();
    void CreateDocument();
    void CreatePageReference();
    void CreatePage();
    void CreatePageFromStream();
    void CreateCanvas();
    void CreateGlyphs();
    void CreatePath();
    void CreateGeometry();
    void CreateGeometryFigure();
    void CreateMatrixTransform();
    void CreateSolidColorBrush();
    void CreateColorProfileResource();
    void CreateImageBrush();
    void CreateVisualBrush();
    void CreateImageResource();
    void CreatePrintTicketResource();
    void CreateFontResource();
    void CreateGradientStop();
    void CreateLinearGradientBrush();
    void CreateRadialGradientBrush();
    void CreateCoreProperties();
    void CreateDictionary();
    void CreatePartUriCollection();
    void CreatePackageWriterOnFile();
    void CreatePackageWriterOnStream();
    void CreatePartUri();
    void CreateReadOnlyStreamOnFile();
}

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("18C3DF65-81E1-4674-91DC-FC452F5A416F")]
interface IXpsOMPackage
{
    /// <summary>
    /// These slots keep WriteToStream at its native vtable position, so they must stay in this
    /// order.
    /// </summary>
    void GetDocumentSequence();
    void SetDocumentSequence();
    void GetCoreProperties();
    void SetCoreProperties();
    void GetDiscardControlPartName();
    void SetDiscardControlPartName();
    void GetThumbnailResource();
    void SetThumbnailResource();
    void WriteToFile();
    void WriteToStream(IXpsPrintJobStream stream, bool optimizeMarkupSize);

}

internal static class NativeMethods
{
    /// <summary>
    /// Returns an HRESULT, and the out parameters give the job, its document stream and its print
    /// ticket stream. The completion event is signalled when the job ends.
    /// </summary>
    [DllImport("XpsPrint.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    public static extern int StartXpsPrintJob(
        string printerName,
        string jobName,
        string outputFileName,
        IntPtr progressEvent,
        SafeWaitHandle completionEvent,
        [MarshalAs(UnmanagedType.LPArray)]
            byte[] printablePagesOn,
        int printablePagesOnCount,
        out IXpsPrintJob xpsPrintJob,
        out IXpsPrintJobStream documentStream,
        out IXpsPrintJobStream printTicketStream);

}
