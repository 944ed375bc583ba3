/*
 * Shows the public IP address and ISP name that arrive as IpInsightInformation messages. On
 * activation it asks the ISP provider to resolve the IP with forceResolveIp set, and the result
 * comes back later through Handle, which fills in the address, the ISP name and the waiting and
 * failure flags. StartWaitingForIpData puts the view into its waiting state before a result
 * arrives. While CantUpdateIpInfo is true, Handle drops every message, so the values on screen
 * stay as they are. Each setter returns early on an equal value, so change notification is raised
 * only when a value actually changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.IspInformation;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.IpInfo;

public class BaseIpInfoViewModel : Screen, IUiEventHandler<IpInsightInformation>
{
    private readonly ILogger<BaseIpInfoViewModel> _log;
    private readonly IIspInformationProvider _ispInformationProvider;
    private bool _isWaitingForIpData;
    private bool _isIpLoadingFailure;
    private IconTypes _iconType;
    private string _ipAddress = string.Empty;
    private string _ispName = string.Empty;
    private bool _cantUpdateIpInfo;

    public bool IsWaitingForIpData
    {
        get => _isWaitingForIpData;
        set
        {
            if (_isWaitingForIpData == value)
            {
                return;
            }

            Set(ref _isWaitingForIpData, value);
            NotifyOfPropertyChange();
        }
    }

    public bool IsIpLoadingFailure
    {
        get => _isIpLoadingFailure;
        set
        {
            if (_isIpLoadingFailure == value)
            {
                return;
            }

            Set(ref _isIpLoadingFailure, value);
            NotifyOfPropertyChange();
        }
    }

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    public string IpAddress
    {
        get => _ipAddress;
        private set
        {
            if (string.Equals(_ipAddress, value, StringComparison.Ordinal))
            {
                return;
            }

            _ipAddress = value;
            NotifyOfPropertyChange();
        }
    }

    public string IspName
    {
        get => _ispName;
        private set
        {
            if (string.Equals(_ispName, value, StringComparison.Ordinal))
            {
                return;
            }

            _ispName = value;
            NotifyOfPropertyChange();
        }
    }

    public bool CantUpdateIpInfo
    {
        get => _cantUpdateIpInfo;
        set
        {
            if (_cantUpdateIpInfo == value)
            {
                return;
            }

            _cantUpdateIpInfo = value;
            NotifyOfPropertyChange();
        }
    }

    public BaseIpInfoViewModel(ILogger<BaseIpInfoViewModel> log, IIspInformationProvider ispInformationProvider)
    {
        _log = log;
        _ispInformationProvider = ispInformationProvider;
    }
    
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The resolution is requested before base activation finishes; its result is not returned
        // here but is delivered later through Handle.
        await _ispInformationProvider.UpdateIspInformation(forceResolveIp: true);

        await base.OnActivateAsync(cancellationToken);
    }

    public async Task Handle(IpInsightInformation message, CancellationToken cancellationToken)
    {
        // When updates are blocked, the message is discarded and neither the values nor the flags
        // change.
        if (CantUpdateIpInfo)
        {
            return;
        }

        // On failure the last IpAddress and IspName stay in place and only the flags switch; a
        // message that neither failed nor carries data changes nothing.
        if (message.IsFailure)
        {
            _log.LogError("Ip address was not resolved or resolved with an error");
            IsWaitingForIpData = false;
            IsIpLoadingFailure = true;
        }
        else if (message.InsightsInformation is not null)
        {
            // On success both values are replaced and both flags are cleared, which ends any
            // waiting state set by StartWaitingForIpData.
            IpAddress = message.InsightsInformation.Ip;
            IspName = message.InsightsInformation.IspName;
            IsWaitingForIpData = false;
            IsIpLoadingFailure = false;
        }

        // All the work here is synchronous; awaiting a completed task only satisfies the async
        // handler signature.
        await Task.CompletedTask;
    }

    public void StartWaitingForIpData()
    {
        // The failure flag is cleared as well, so an earlier failure does not show while a new
        // result is pending.
        IsWaitingForIpData = true;
        IsIpLoadingFailure = false;
    }
}
