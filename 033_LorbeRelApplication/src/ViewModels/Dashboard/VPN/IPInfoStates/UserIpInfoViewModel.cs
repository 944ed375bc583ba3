/*
 * User-side IP panel showing an IP address and provider name. StartWaitingForIpData raises the
 * waiting flag, which ConnectionViewModel does before each activation. An IpInsightInformation
 * message with insight data fills both texts and clears the flag. Without insight data, the
 * message only logs an error and leaves the flag and the old texts unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using LorbeRel.Core.Messages.IspInformation;
using LorbeRel.Core.Interfaces.Messaging;
using MediatR;
using ILog = Melranex.Logging.Abstractions.ILog;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN.IPInfoStates
{
    public class UserIpInfoViewModel : Screen, IUiEventHandler<IpInsightInformation>
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private bool _isWaitingForIpData;

        public bool IsWaitingForIpData
        {
            get => _isWaitingForIpData;
            set
            {
                // An unchanged value returns early and raises no notification.
                if (_isWaitingForIpData == value)
                    return;

                Set(ref _isWaitingForIpData, value);
                NotifyOfPropertyChange(nameof(IsWaitingForIpData));
            }
        }

        public string IpAddress
        {
            get;
            private set
            {
                if (string.Equals(field, value, StringComparison.Ordinal))
                    return;

                field = value;
                NotifyOfPropertyChange(nameof(IpAddress));
            }
        } = string.Empty;

        public string IspName
        {
            get;
            private set
            {
                if (string.Equals(field, value, StringComparison.Ordinal))
                    return;

                field = value;
                NotifyOfPropertyChange(nameof(IspName));
            }
        } = string.Empty;

        /// <summary>
        /// Returns a completed task on both paths; nothing here waits on other work.
        /// </summary>
        public Task Handle(IpInsightInformation message, CancellationToken cancellationToken)
        {
            if (message.InsightsInformation is not null)
            {
                IpAddress = message.InsightsInformation.Ip;
                IspName = message.InsightsInformation.IspName;
                IsWaitingForIpData = false;
                return Task.CompletedTask;
            }

            _log.Error("Ip address was not resolved or resolved with an error");
            return Task.CompletedTask;
        }

        public void StartWaitingForIpData()
        {
            IsWaitingForIpData = true;
        }
    }
}
