namespace ObteMex.Windows
{
    /// <summary>
    /// The window that tells the user no browser could be opened; the app registers it so each
    /// use gets a new one. Its content was not in the decompiled source: it is a plain flat window.
    /// </summary>
    public class BrowserOpenFailureWindow : FlatWindow
    {
    }
}
