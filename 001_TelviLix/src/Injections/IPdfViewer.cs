using TelviLix.Views.CustomRenderers;

namespace TelviLix.Injections
{
    /// <summary>
    /// Shows a downloaded PDF: returns a view to show in the app, or null when the platform hands
    /// the file to another viewer.
    /// </summary>
    public interface IPdfViewer
    {
        ZoomableWebView OpenPdf(string filename);
    }
}
