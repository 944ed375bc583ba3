/*
 * Gives clients the session manager's general session GUID. GenerateGuid replaces it and returns
 * the new value, and GetSession reads the current one. Both use the default flag, so the
 * connection session GUID is never touched here.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Service.Contracts.Session;
using LorbeRel.ServiceProxy.Session;

namespace LorbeRel.Service.Session
{
    public sealed class WinServiceSessionGrpc : ISessionGrpc, IGrpcService<ISessionGrpc>
    {
        private readonly ISessionManager _sessionManager;

        public WinServiceSessionGrpc(ISessionManager sessionManager)
        {
            _sessionManager = sessionManager;
        }

        /// <summary>
        /// Each call invalidates the previously returned GUID for all other readers.
        /// </summary>
        public async Task<Guid> GenerateGuid() => 
            await Task.FromResult(_sessionManager.CreateNewGuid());

        public async Task<Guid> GetSession() => 
            await Task.FromResult(_sessionManager.GetGuid());
    }
}
