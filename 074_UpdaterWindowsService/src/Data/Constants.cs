using System;

namespace UpdaterWindowsService.Data
{
    internal static class Constants
    {
        /// <summary>
        /// How long a notification to a product may take, as the products' own IPC timeout.
        /// </summary>
        public static readonly TimeSpan IpcTimeout = TimeSpan.FromSeconds(5);
    }
}
