/*
 * Event data naming the RpcSession that expired; its internal constructor lets only this assembly
 * create it.
 */
using Melranex.Communication.Ipc.Common;
using System;
using Melranex.Communication.Ipc.Core;

namespace Melranex.Communication.Ipc.Data
{
    public class SessionExpiredEventArgs : EventArgs
    {
        public RpcSession Session { get; }

        internal SessionExpiredEventArgs(RpcSession session)
        {
            Session = session;
        }
    }
}
