using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Synchronizing the app and service versions failed; the message carries the context
    /// (assemblies, paths, service version) the caller gathered.
    /// </summary>
    public class VersionSynchronisationException : Exception
    {
        public VersionSynchronisationException(Exception innerException, string context) : base(context, innerException) { }
    }
}
