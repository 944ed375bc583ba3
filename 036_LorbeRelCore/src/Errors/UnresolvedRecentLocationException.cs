using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// A recent connection's location does not resolve to a name.
    /// </summary>
    public class UnresolvedRecentLocationException : Exception
    {
        public UnresolvedRecentLocationException(string message)
            : base(message)
        {
        }
    }
}
