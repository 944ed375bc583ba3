/*
 * Plain interface with two async calls: one generates a new Guid, the other returns the session
 * Guid.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Session
{
    public interface ISessionGrpc
    {
        Task<Guid> GenerateGuid();
        Task<Guid> GetSession();
    }
}
