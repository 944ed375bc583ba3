/*
 * Validates a connection and returns its ValsaLia credential entry. That entry's Metadata holds
 * the private_key and public_key strings read by ValsaLiaConfigProvider. Only a missing public_key
 * is sent to crash reporting before being thrown; every other failure is simply thrown.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Service.Vpn.Configs;

public class VpnCredentialsProvider
{
    private readonly ICrashReporting _crashReporting;

    public VpnCredentialsProvider(ICrashReporting crashReporting)
    {
        _crashReporting = crashReporting;
    }

    /// <summary>
    /// Checks run in this order: null connection, protocol, credential entry, private_key,
    /// public_key. Each failure throws LorbeRelCoreException.
    /// </summary>
    public VpnCredentials GetVpnCredentials(VpnConnectionProxy connection)
    {
        if (connection == null)
        {
            throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.VpnConnectionNull);
        }

        // This check uses the proxy enum, while the lookup below uses the core VpnProtocol enum,
        // so both must name ValsaLia UDP. The message appends the connection's actual protocol.
        if (connection.VpnProtocol != VpnProtocolProxy.ValsaLiaUdp)
        {
            throw new LorbeRelCoreException($"{LorbeRel.Resources.Properties.Exceptions.VpnConnectionNotValsalia} {connection.VpnProtocol}");
        }

        // A null credentials list is treated the same as having no ValsaLia entry.
        VpnCredentials valsaLiaCredentials = connection.VpnCredentials?.FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLiaUdp);

        if (valsaLiaCredentials == null)
        {
            throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.FailedToGetValsaLiaConfiguration);
        }

        // Only the key's presence is checked, so a null or empty value passes.
        if (!valsaLiaCredentials.Metadata.ContainsKey("private_key"))
        {
            throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.FailedToGetValsaLiaUserConfiguration);
        }

        if (!valsaLiaCredentials.Metadata.ContainsKey("public_key"))
        {
            // The server id is placed in the exception's Data. It goes with the same object to
            // crash reporting and to the caller.
            LorbeRelCoreException ex = new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.FailedToGetValsaLiaServerConfiguration);
            ex.Data["serverId"] = connection.ServerId;
            // Reporting happens before the throw, and the reported exception object is the one
            // thrown.
            _crashReporting.SendException(ex, true, true);
            throw ex;
        }

        return valsaLiaCredentials;
    }
}
