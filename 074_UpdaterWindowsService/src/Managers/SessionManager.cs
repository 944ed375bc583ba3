/*
 * Keeps the current product session and BrareVanCenter session and checks incoming sessions
 * against them by token. A verification fails when no session is stored. An expiry notice clears
 * the stored session only when its token matches, so a late expiry for an earlier session leaves a
 * newer one in place.
 */
using Melranex.Communication.Ipc.Core;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Interfaces;

namespace UpdaterWindowsService.Managers
{
    internal class SessionManager : ISessionManager
    {
        public RpcSession? ProductSession { get; set; }

        public RpcSession BrareVanCenterSession { get; set; }

        public void ResetSession()
        {
            ProductSession = null;
        }

        public bool VerifyProductSession(RpcSession newSession)
        {
            return IsValidSession(ProductSession, newSession);
        }

        public bool VerifyBrareVanCenterSession(RpcSession newSession)
        {
            return IsValidSession(BrareVanCenterSession, newSession);
        }

        public void BrareVanCenterSessionExpired(RpcSession session)
        {
            // A null argument or a token mismatch leaves the stored session untouched.
            if (BrareVanCenterSession == null ||
                session == null ||
                BrareVanCenterSession.Token != session.Token)
            {
                return;
            }

            BrareVanCenterSession = null;
        }

        public void SessionExpired(RpcSession session)
        {
            if (ProductSession == null ||
                session == null ||
                ProductSession.Token != session.Token)
            {
                return;
            }

            ResetSession();
        }

        /// <summary>
        /// Compares tokens only, not other session data, and a null stored session always fails.
        /// </summary>
        private static bool IsValidSession(RpcSession? current, RpcSession newOne)
        {
            if (current == null)
            {
                return false;
            }

            return current.Token == newOne.Token;
        }
    }
}
