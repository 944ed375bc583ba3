using System;
using Melranex.Communication.Ipc.Core;

namespace UpdaterWindowsService.Data
{
    /// <summary>
    /// An expired session and the product that registered on it.
    /// </summary>
    public class ProductSessionExpiredArgs : EventArgs
    {
        public ProductSessionExpiredArgs(RpcSession session, string productName)
        {
            Session = session;
            ProductName = productName;
        }

        public RpcSession Session { get; }

        public string ProductName { get; }
    }
}
