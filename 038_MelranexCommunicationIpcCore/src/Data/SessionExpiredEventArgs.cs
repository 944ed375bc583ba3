/*
 * Event arguments that pass the expired RpcSession to handlers; only this assembly can create
 * them.
 */
using System;

namespace Melranex.Communication.Ipc.Core.Data
{
    public class SessionExpiredEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the secure channel instance
        /// </summary>
        public RpcSession Session { get; }

        internal SessionExpiredEventArgs(RpcSession session)
        {
            Session = session;
        }
    }
}
