/*
 * Mirrors the user's auto-connect preferences into an analytics context. It recomputes them when
 * the context is set, and when the selected auto-connect types or the trusted Wi-Fi networks
 * change. Each time it reads both values from the connection config facade and writes three
 * things: an enabled flag, an auto-connect type (or unsets it), and a meta string. Set writes to
 * the context it is given, while both event handlers write to the context injected in the
 * constructor.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.TrustedWifi;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Extensions;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Services.AutoConnect;

public sealed class AutoConnectAnalyticsContextInitializer :
    IAnalyticsContext,
    IEventHandler<SelectedAutoConnectTypesChanged>,
    IEventHandler<TrustWifiChanged>
{
    private readonly IBridaLiaContext _context;
    private readonly IConnectionConfigFacade _connectionPreferences;

    public AutoConnectAnalyticsContextInitializer(
        IBridaLiaContext context,
        IConnectionConfigFacade connectionPreferences)
    {
        _context = context;
        _connectionPreferences = connectionPreferences;
    }

    public Task Set(IBridaLiaContext context)
        => SetAutoConnectContext(context);

    public Task Handle(SelectedAutoConnectTypesChanged notification, CancellationToken cancellationToken)
        => SetAutoConnectContext(_context);

    public Task Handle(TrustWifiChanged notification, CancellationToken cancellationToken)
        => SetAutoConnectContext(_context);

    private async Task SetAutoConnectContext(IBridaLiaContext context)
    {
        var selectedTypes = await _connectionPreferences.GetSelectedAutoConnectTypes();
        var trustedWifis = await _connectionPreferences.GetTrustedWifiNetworks();

        // Enabled means the selection does not contain Disabled, so an empty selection is also
        // reported as enabled.
        context.UserPreferencesAutoConnectEnabled(!selectedTypes.Contains(AutoConnectType.Disabled));

        // The meta value starts as the number of trusted networks, e.g. three saved networks give
        // "3".
        string metaData = trustedWifis.Length.ToString();

        // With two or more types the type is reported as Multiple, and their analytics names,
        // comma-joined, go in front of the count, e.g. two types and 3 networks give
        // "name1,name2,3".
        if (selectedTypes.Length > 1)
        {
            context.UserPreferencesAutoConnectType(BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeMultiple);

            var typesString = string.Join(',', selectedTypes.Select(x => x.ToAnalyticsName()));
            metaData = string.Join(',', typesString, metaData);
        }
        else if (selectedTypes.Length == 1 && selectedTypes.Any(x => x != AutoConnectType.Disabled))
        {
            // A single type other than Disabled is mapped to its analytics type; if that mapping
            // yields NoneOrUnknown, the type is unset instead of reported.
            var autoConnectType = selectedTypes[0].ToAnalyticsType();
            if (autoConnectType == BridaliaVpnAutoConnectType.BridaliaVpnAutoConnectTypeNoneOrUnknown)
            {
                context.UnsetUserPreferencesAutoConnectType();
            }
            else
            {
                context.UserPreferencesAutoConnectType(autoConnectType);
            }
        }
        else
        {
            // Reached for an empty selection or one holding only Disabled; the meta string below
            // is still written in every case.
            context.UnsetUserPreferencesAutoConnectType();
        }

        context.SetUserPreferencesAutoConnectMeta(metaData);
    }
}
