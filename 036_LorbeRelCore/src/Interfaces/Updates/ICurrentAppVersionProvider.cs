/*
 * Exposes the current application version as a System.Version value.
 */
using System;

namespace LorbeRel.Core.Interfaces.Updates
{
    public interface ICurrentAppVersionProvider
    {
        Version AppVersion { get; }
    }
}
