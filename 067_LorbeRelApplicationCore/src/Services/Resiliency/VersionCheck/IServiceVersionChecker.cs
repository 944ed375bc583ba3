using System;

namespace LorbeRel.Application.Core.Services.Resiliency.VersionCheck
{
    /// <summary>
    /// Finds the version of the running service.
    /// </summary>
    public interface IServiceVersionChecker
    {
        /// <summary>
        /// Notifies when service version has been resolved.
        /// </summary>
        event EventHandler<Version> VersionResolved;

        /// <summary>
        /// Starts version resolver.
        /// </summary>
        void Start();

        /// <summary>
        /// Tries to stop version resolver.
        /// </summary>
        void Stop();
    }
}
