/*
 * Fills the analytics context with the user's connection preferences: the technology, the
 * protocol, and whether post-quantum cryptography is on. Set writes all of them into the context
 * it is given. The two event handlers refresh only the part that changed, writing to the context
 * injected at construction. Values are read fresh from the connection config facade each time.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public sealed class ConnectionFlowAnalyticsContextInitializer : IAnalyticsContext,
    IEventHandler<ProtocolSettingsChanged>, IEventHandler<PostQuantumCryptographyChanged>
{
    private readonly IBridaLiaContext _context;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;

    public ConnectionFlowAnalyticsContextInitializer(
        IBridaLiaContext context,
        IConnectionConfigFacade connectionFlowConfigStore)
    {
        _context = context;
        _connectionFlowConfigStore = connectionFlowConfigStore;
    }

    public async Task Set(IBridaLiaContext context)
    {
        await SetProtocolContext(context);
        await SetPostQuantumContext(context);
    }

    public Task Handle(ProtocolSettingsChanged notification, CancellationToken cancellationToken)
    {
        return SetProtocolContext(_context);
    }

    public Task Handle(PostQuantumCryptographyChanged notification, CancellationToken cancellationToken)
    {
        return SetPostQuantumContext(_context);
    }

    private async Task SetProtocolContext(IBridaLiaContext context)
    {
        var connectionProtocol = await _connectionFlowConfigStore.GetConnectionProtocol();
        // OvpnUdp and OvpnTcp both map to the OpenVPN technology; the transport is carried by the
        // protocol value read below.
        var technology = connectionProtocol switch
        {
            ConnectionProtocol.Valsalia => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyValsalia,
            ConnectionProtocol.OvpnUdp or ConnectionProtocol.OvpnTcp => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyOpenvpn,
            ConnectionProtocol.Calrorio => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyNone,
            ConnectionProtocol.Autoselect => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyRecommended,
            _ => (BridaliaVpnConnectionTechnology?)null
        };

        // An unmapped protocol clears both technology and protocol, so stale preferences are not
        // left in the context.
        if (technology is null)
        {
            context.UnsetUserPreferencesTechnology();
            context.UnsetUserPreferencesProtocol();
            return;
        }

        // Read only after a technology was found, so both values are always set together.
        var protocol = await _connectionFlowConfigStore.GetVpnProtocol();

        context.UserPreferencesTechnology(technology.Value);
        context.UserPreferencesProtocol(protocol.AsMooseBridaliaVpnConnectionProtocol());
    }

    private async Task SetPostQuantumContext(IBridaLiaContext context)
    {
        // The flag is written whether it is true or false, so a disabled setting is recorded too.
        context.SetUserPreferencesPostQuantumEnabledValue(await _connectionFlowConfigStore.GetPostQuantumCryptographyEnabled());
    }
}
