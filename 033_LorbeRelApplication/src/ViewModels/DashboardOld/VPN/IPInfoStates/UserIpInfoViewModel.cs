/*
 * IP info panel variant whose IconType hides the base property and starts as IconTypes.Info.
 */
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates
{
    public class UserIpInfoViewModel : BaseIpInfoViewModel
    {
        private IconTypes _iconType = IconTypes.Info;

        public UserIpInfoViewModel(ILogger<UserIpInfoViewModel> log)
            : base(log)
        {
        }
        
        /// <summary>
        /// Because this is declared with new, access through a BaseIpInfoViewModel reference
        /// reaches the base IconType field, not this one.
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
