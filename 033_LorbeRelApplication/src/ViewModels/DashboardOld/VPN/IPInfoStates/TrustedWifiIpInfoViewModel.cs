/*
 * IP info panel variant whose IconType hides the base property and starts as IconTypes.Standard.
 */
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates
{
    public class TrustedWifiIpInfoViewModel : BaseIpInfoViewModel
    {
        private IconTypes _iconType = IconTypes.Standard;

        public TrustedWifiIpInfoViewModel(ILogger<TrustedWifiIpInfoViewModel> log)
            : base(log)
        {
        }

        /// <summary>
        /// Because this is declared with new, code that sees only a BaseIpInfoViewModel reference
        /// reads and writes the separate base field instead.
        /// </summary>
        public new IconTypes IconType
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
    }
}
