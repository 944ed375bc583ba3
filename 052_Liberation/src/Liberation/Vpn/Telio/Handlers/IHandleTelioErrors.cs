using System;
using DraviRel.Telio.Results;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Handlers
{
    public interface IHandleTelioErrors
    {
        /// <summary>
        /// The error a failed telio call amounts to, with the library's recent lines as details.
        /// </summary>
        VpnManagerError Handle(Exception exception, string details);
    }

    public interface IHandleNetworkManagementErrors
    {
        /// <summary>
        /// Throws a ResultException for the first error an address, DNS or route change returned.
        /// </summary>
        void Handle(string operation, params ErrorMessage[] errors);
    }
}
