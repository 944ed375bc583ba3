/*
 * Asynchronous query that returns the service version as a System.Version.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ServiceInfo
{
    public interface IServiceVersionInformationGrpc
    {
        Task<Version> GetVersion();
    }
}
