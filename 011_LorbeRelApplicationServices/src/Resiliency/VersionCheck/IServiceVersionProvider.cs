/*
 * Contract that asynchronously returns the service version as a System.Version.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public interface IServiceVersionProvider
{
    Task<Version> GetVersion();
}
