/*
 * Provides the base for disconnected dashboard states. It exposes the IP and ISP info, loads it on
 * request and applies every IpChanged update to it.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Ip;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public abstract class BaseDisconnectedViewModel : Screen, IUiEventHandler<IpChanged>, ICarryIpIspInfo
    {
        public IIPAndIspInfo IPAndIspInfo { get; }

        protected BaseDisconnectedViewModel(IIPAndIspInfo ipAndIspInfo)
        {
            IPAndIspInfo = ipAndIspInfo;
        }

        public Task LoadIpIspInfo(CancellationToken cancellationToken)
        {
            return IPAndIspInfo.LoadIpIspInformation(cancellationToken);
        }

        /// <summary>
        /// Unlike the connected and paused bases, this handler does not check IsActive, so updates
        /// are applied even when the screen is not active.
        /// </summary>
        public Task Handle(IpChanged notification, CancellationToken cancellationToken)
        {
            IPAndIspInfo.UpdateIspInformation(notification.IpInsightsInformation);
            return Task.CompletedTask;
        }
    }
}
