/*
 * Tracks the state of an IP and ISP info panel: whether IP data is awaited, whether loading
 * failed, and the last resolved address and ISP name. StartWaitingForIpData puts the panel into a
 * waiting state. A later IpInsightInformation event ends that state, either with the failure flag
 * set or with new address data. While CantUpdateIpInfo is true, the panel ignores incoming events.
 * Each property notifies only when its value actually changes, so bound views are not refreshed
 * without cause.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Messages.IspInformation;
using LorbeRel.Core.Interfaces.Messaging;
using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates
{
    public class BaseIpInfoViewModel : Screen,
        IUiEventHandler<IpInsightInformation>
    {
        private readonly ILogger<BaseIpInfoViewModel> _log;
        /// <summary>
        /// True from StartWaitingForIpData until a handled failure or success message; a view can
        /// show a loading indicator from it.
        /// </summary>
        private bool _isWaitingForIpData;
        private bool _isIpLoadingFailure;
        private IconTypes _iconType;
        private string _ipAddress;
        private string _ispName;
        private bool _cantUpdateIpInfo;

        public BaseIpInfoViewModel(ILogger<BaseIpInfoViewModel> log)
        {
            _log = log;
            // These start as empty strings rather than null, so bindings show blank text before
            // the first successful message.
            _ipAddress = string.Empty;
            _ispName = string.Empty;
        }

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
                NotifyOfPropertyChange(nameof(IsWaitingForIpData));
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
                NotifyOfPropertyChange(nameof(IsIpLoadingFailure));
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
                NotifyOfPropertyChange(nameof(IconType));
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
                NotifyOfPropertyChange(nameof(IpAddress));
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
                NotifyOfPropertyChange(nameof(IspName));
            }
        }

        /// <summary>
        /// While this is true, Handle returns at once, so incoming IP messages leave every
        /// displayed value and flag untouched until it is cleared.
        /// </summary>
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
                NotifyOfPropertyChange(nameof(CantUpdateIpInfo));
            }
        }

        public async Task Handle(IpInsightInformation message, CancellationToken cancellationToken)
        {
            if (CantUpdateIpInfo)
            {
                return;
            }

            if (message.IsFailure)
            {
                // A failure ends the wait and raises the failure flag but keeps the previous
                // IpAddress and IspName.
                _log.LogError("Ip address was not resolved or resolved with an error");
                IsWaitingForIpData = false;
                IsIpLoadingFailure = true;
            }
            else if (message.InsightsInformation is not null)
            {
                // Success requires non-null insight data. A message that is neither a failure nor
                // carries data changes nothing, so the waiting flag keeps whatever value it had.
                IpAddress = message.InsightsInformation.Ip;
                IspName = message.InsightsInformation.IspName;
                IsWaitingForIpData = false;
                IsIpLoadingFailure = false;
            }

            // The handler does no asynchronous work; awaiting a completed task only satisfies the
            // async Task signature.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Call this before expecting fresh IP data. Clearing the failure flag here keeps an
        /// earlier error from showing next to the new loading state.
        /// </summary>
        public void StartWaitingForIpData()
        {
            IsWaitingForIpData = true;
            IsIpLoadingFailure = false;
        }
    }
}
