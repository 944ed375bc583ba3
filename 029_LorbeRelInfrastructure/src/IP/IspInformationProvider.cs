using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Notifications.Ip;

namespace LorbeRel.Infrastructure.IP;

/// <summary>
/// Resolves the external IP and its ISP details and announces them, in process (IpInsightsChanged)
/// and on the messaging bus. An unforced update announces the last answer again when there is one;
/// a forced one always asks again. A failed lookup is logged and announces nothing.
/// </summary>
public class IspInformationProvider : IIspInformationProvider, LorbeRel.Core.Interfaces.IP.IIspInformationProvider
{
    private readonly IIpProvider _ipProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IMessagingBus _messagingBus;
    private readonly ILogger<IspInformationProvider> _logger;
    private IpInsightsInformation? _lastInformation;

    public IspInformationProvider(
        IIpProvider ipProvider,
        IEventFacade eventFacade,
        IMessagingBus messagingBus,
        ILogger<IspInformationProvider> logger)
    {
        _ipProvider = ipProvider;
        _eventFacade = eventFacade;
        _messagingBus = messagingBus;
        _logger = logger;
    }

    public async Task UpdateIspInformation(bool forceResolveIp)
    {
        var information = forceResolveIp ? null : _lastInformation;
        if (information == null)
        {
            try
            {
                information = await _ipProvider.GetIpInsightsInformation(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception e) when (e is not OutOfMemoryException)
            {
                _logger.LogWarning(e, "Failed to resolve the external IP information");
                return;
            }

            if (information == null)
            {
                return;
            }

            _lastInformation = information;
        }

        await _eventFacade.PublishAsync(new IpInsightsChanged(information)).ConfigureAwait(false);
        await _messagingBus.RaiseEvent(new IpChangedMessagingBusEvent(information)).ConfigureAwait(false);
    }
}
