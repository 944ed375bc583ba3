/*
 * Server-side IP panel. ConnectionViewModel fills ServerInfo through SetServerInfo and calls
 * StartWaitingForIpData before activating it. Each IpInsightInformation message with insight data
 * replaces the address and provider name and clears the waiting flag. A message without insight
 * data only logs an error, so the waiting flag and the previous texts stay as they were.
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
    public class ServerIpInfoViewModel : Screen, IUiEventHandler<IpInsightInformation>
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private bool _isWaitingForIpData;

        /// <summary>
        /// ServerInfo does not override Equals, so the comparison is by reference and any new
        /// instance raises a notification.
        /// </summary>
        public ServerInfo ServerInfo
        {
            get;
            private set
            {
                if (Equals(field, value))
                    return;

                field = value;
                NotifyOfPropertyChange(nameof(ServerInfo));
            }
        } = new ServerInfo();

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
        /// Only a non-null InsightsInformation clears the waiting flag; on the error path
        /// IsWaitingForIpData stays true if StartWaitingForIpData was called.
        /// </summary>
        public async Task Handle(IpInsightInformation message, CancellationToken cancellationToken)
        {
            if (message.InsightsInformation is not null)
            {
                IpAddress = message.InsightsInformation.Ip;
                IspName = message.InsightsInformation.IspName;
                IsWaitingForIpData = false;
                return;
            }

            _log.Error("Ip address was not resolved or resolved with an error");
            await Task.CompletedTask;
        }

        public void SetServerInfo(ServerInfo serverInfo)
        {
            ServerInfo = serverInfo;
        }

        public void StartWaitingForIpData()
        {
            IsWaitingForIpData = true;
        }
    }
}
