using Melranex.Communication.Ipc.Core;

namespace UpdaterWindowsService.Interfaces
{
    /// <summary>
    /// The current product session and the center session.
    /// </summary>
    internal interface ISessionManager
    {
        RpcSession? ProductSession { get; set; }

        RpcSession BrareVanCenterSession { get; set; }

        void ResetSession();

        bool VerifyProductSession(RpcSession newSession);

        bool VerifyBrareVanCenterSession(RpcSession newSession);

        void SessionExpired(RpcSession session);
    }
}
