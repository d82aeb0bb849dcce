// Stand-in for the mshtml interop assembly (Microsoft.mshtml), which is not served.
using System.Runtime.InteropServices;

namespace mshtml
{
    /* The HTML document of the browser control, reached through IDispatch: only the member the
     * program uses is declared, by its dispatch id. */
    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        [DispId(1032)]
        string charset { get; set; }
    }
}
