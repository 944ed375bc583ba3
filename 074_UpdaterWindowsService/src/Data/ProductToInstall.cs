using System;
using System.Collections.Generic;

namespace UpdaterWindowsService.Data
{
    /// <summary>
    /// A product queued for install under SOFTWARE\DraviRel\ProductsToInstall\{Name}: its values
    /// give the setup's URL (FeedUrl) and where the setup is stored (DownloadPath). A missing
    /// value throws, so the entry is skipped.
    /// </summary>
    public class ProductToInstall
    {
        public ProductToInstall(string name, IDictionary<string, object> configuration)
        {
            Name = name;
            FeedUrl = new Uri((string)configuration[nameof(FeedUrl)]);
            DownloadPath = (string)configuration[nameof(DownloadPath)];
        }

        public string Name { get; }

        public Uri FeedUrl { get; }

        public string DownloadPath { get; }

        /// <summary>
        /// The setup is launched from where it was downloaded.
        /// </summary>
        public string SetupPath => DownloadPath;
    }
}
