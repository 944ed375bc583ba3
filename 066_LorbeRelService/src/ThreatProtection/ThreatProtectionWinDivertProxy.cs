/*
 * Exposes WinDivert queries as WCF operations: which WinDivert is detected, the installed one's
 * service descriptor and its install directory. Each operation asks the injected
 * IThreatProtectionWinDivertControl synchronously and wraps the answer in a completed task.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Service.Application;
using LorbeRel.ServiceProxy.ThreatProtection;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Service.ThreatProtection
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ThreatProtectionWinDivertProxy : ServiceErrorHandler, IThreatProtectionWinDivertProxy
    {
        private readonly IThreatProtectionWinDivertControl _winDivertControl;

        public ThreatProtectionWinDivertProxy(
            IThreatProtectionWinDivertControl winDivertControl,
            ICrashReporting crashReporting) : base(crashReporting)
        {
            _winDivertControl = winDivertControl;
        }

        /// <summary>
        /// The control call runs on the calling thread before Task.FromResult, so an exception it
        /// throws escapes this method directly instead of faulting the returned task.
        /// </summary>
        public Task<WinDivertType> DetectWinDivert()
        {
            return Task.FromResult(_winDivertControl.DetectWinDivert());
        }

        public Task<ServiceDescriptor> GetInstalledWinDivert()
        {
            return Task.FromResult(_winDivertControl.GetInstalledWinDivert());
        }

        /// <summary>
        /// Whatever string the control returns, including null, is passed through unchanged.
        /// </summary>
        public Task<string> GetInstallDirectory()
        {
            return Task.FromResult(_winDivertControl.GetInstallDirectory());
        }
    }
}
