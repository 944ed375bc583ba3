/*
 * Exposes the current IP address, ISP name and dedicated IP flag with change notification, along
 * with loading and failure flags that callers may set.
 */
namespace LorbeRel.Application.UIServices.Dashboards.IpInfo
{
    using System.ComponentModel;
    using System.Threading;
    using System.Threading.Tasks;
    using LorbeRel.Core.Models.IP;
    using IpInsightsInformation = LorbeRel.Core.Models.IP.IpInsightsInformation;

    public interface IIPAndIspInfo : INotifyPropertyChanged
    {
        bool IsWaitingForIpData { get; set; }
        bool IsIpLoadingFailure { get; set; }
        string IpAddress { get; }
        string IspName { get; }
        bool IsDedicatedIp { get; }

        Task LoadIpIspInformation(CancellationToken cancellationToken, bool silently = false);
        Task LoadIpIspInformation();
        /// <summary>
        /// Applies insights data that has already been fetched, rather than loading it.
        /// </summary>
        void UpdateIspInformation(IpInsightsInformation ipInsightsInformation);
    }
}
