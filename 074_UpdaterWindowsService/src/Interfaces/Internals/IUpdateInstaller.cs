/*
 * Defines the contract for installing a downloaded update package for a named product.
 */
namespace UpdaterWindowsService.Interfaces.Internals
{
    internal interface IUpdateInstaller
    {
        /// <summary>
        /// Returns an int code; InnoUpdateInstaller maps some installer failures to negative
        /// values.
        /// </summary>
        int InstallUpdate(string updatesExe, string productName);
    }
}
