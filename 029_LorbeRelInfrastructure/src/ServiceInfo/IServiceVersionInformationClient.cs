/*
 * Declares an async query that returns a service version as System.Version.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ServiceInfo
{
    public interface IServiceVersionInformationClient
    {
        Task<Version> GetVersion();
    }
}
