/*
 * Shared base for disconnected-state screens that owns the IP and ISP details shown on them. It
 * loads those details on request and refreshes them when an IpInsightsChanged notification arrives
 * through either the in-process event interface or MediatR.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using Enum = System.Enum;

namespace LorbeRel.Application.ViewModels.Connection.States.Disconnected
{
    public abstract class BaseDisconnectedViewModel : Screen, IEventHandler<IpInsightsChanged>, INotificationHandler<IpInsightsChanged>, ICarryIpIspInfo
    {
        protected BaseDisconnectedViewModel(IIPAndIspInfo ipAndIspInfo)
        {
            IPAndIspInfo = ipAndIspInfo;
        }

        public IIPAndIspInfo IPAndIspInfo { get; }

        public Task LoadIpIspInfo(bool silently, CancellationToken cancellationToken)
        {
            // A silent reload is skipped while a load is already pending, but a non-silent request
            // is always passed on, even if one is pending.
            if (silently && IPAndIspInfo.IsWaitingForIpData)
            {
                return Task.CompletedTask;
            }

            return IPAndIspInfo.LoadIpIspInformation(cancellationToken, silently);
        }

        public Task Handle(IpInsightsChanged notification, CancellationToken cancellationToken)
        {
            // The notification's data is pushed straight into the shared info object. The returned
            // task is already complete, so the handler does no asynchronous work of its own.
            IPAndIspInfo.UpdateIspInformation(notification.IpInsightsInformation);
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            // Returns an empty string rather than the type name, so anything that displays the
            // object as text shows nothing.
            return string.Empty;
        }
    }
}
