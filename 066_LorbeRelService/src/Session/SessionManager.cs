/*
 * Holds two independent identifiers, a general session GUID and a connection session GUID. Both
 * are created at construction and each can be replaced on demand. One lock guards every read and
 * replacement, so a reader never sees a half-written 16-byte Guid value.
 */
using System;
using LorbeRel.Service.Contracts.Session;

namespace LorbeRel.Service.Session
{
    public class SessionManager : ISessionManager
    {
        private Guid _sessionGuid;
        private Guid _connectionSessionGuid;
        private readonly object _instanceLock = new object();

        public SessionManager()
        {
            _sessionGuid = Guid.NewGuid();
            _connectionSessionGuid = Guid.NewGuid();
        }

        /// <summary>
        /// False, the default, returns the general session GUID; true returns the connection one.
        /// </summary>
        public Guid GetGuid(bool isConnection = false)
        {
            lock (_instanceLock)
            {
                return isConnection ? _connectionSessionGuid : _sessionGuid;
            }
        }

        /// <summary>
        /// The value is replaced and returned inside the same lock, so the caller gets exactly the
        /// GUID that was stored.
        /// </summary>
        public Guid CreateNewGuid(bool isConnection = false)
        {
            lock (_instanceLock)
            {
                if (isConnection)
                {
                    _connectionSessionGuid = Guid.NewGuid();
                    return _connectionSessionGuid;
                }

                _sessionGuid = Guid.NewGuid();
                return _sessionGuid;
            }
        }
    }
}
