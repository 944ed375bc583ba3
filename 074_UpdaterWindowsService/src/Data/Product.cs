using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Interfaces.Data;

namespace UpdaterWindowsService.Data
{
    /// <summary>
    /// A product as it registered: its update feed and where its setups are stored.
    /// </summary>
    internal class Product : IProduct
    {
        public Product(ProductRegistrationMessage registration)
        {
            Name = registration.Name;
            FeedUrl = registration.FeedUrl;
            DownloadSavePath = registration.DownloadSavePath;
        }

        public string Name { get; }

        public string FeedUrl { get; }

        public string DownloadSavePath { get; }
    }
}
