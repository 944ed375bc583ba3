namespace UpdaterWindowsService.Interfaces.Data
{
    /// <summary>
    /// A product registered with the service.
    /// </summary>
    public interface IProduct
    {
        string Name { get; }

        /// <summary>
        /// Folder for the product's setup files; null or empty means LocalApplicationData\Name.
        /// </summary>
        string DownloadSavePath { get; }
    }
}
