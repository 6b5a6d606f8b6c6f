// Stand-in for the Windows mshtml COM library, which no served package holds. It declares only
// what the desktop wrapper's MainWindow uses: the document a WebBrowser shows, cast to
// mshtml.HTMLDocument, and that document's url. The interface is the document's IDispatch
// (the COM IDispatch interface id), so url is looked up by name on the live document.

using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid( "00020400-0000-0000-C000-000000000046" )]
    [InterfaceType( ComInterfaceType.InterfaceIsIDispatch )]
    public interface HTMLDocument
    {
        string url { get; }
    }
}
