using System;

namespace Melranex.Common.Interfaces
{
    public interface IDnsResolver
    {
        /// <summary>
        /// Returns the IP to send the request to, or null or empty to keep the host name.
        /// </summary>
        string Resolve(Uri uri);
    }
}
