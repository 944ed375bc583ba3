/*
 * Contract that lists installed products and looks up an install path by product name.
 */
namespace Liberation.OS.InstalledProducts
{
  public interface IProductFolderFromRegistry
  {
    string GetProductInstallPath(string productName);
    string[] GetInstalledProducts();
  }
}
