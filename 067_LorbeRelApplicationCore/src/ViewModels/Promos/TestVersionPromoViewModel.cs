/*
 * Promo screen that shows only in restricted builds, because CanShow reports the build's
 * restricted flag. It also lets the user open the restricted-version downloads page by publishing
 * a browser message through the event facade.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Promos;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Resources.Properties;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Promos
{
    public sealed class TestVersionPromoViewModel : PromoViewModel
    {
        /// <summary>
        /// Holds the same facade instance that the base stores in EventFacade.
        /// </summary>
        private readonly IEventFacade _eventFacade;

        public TestVersionPromoViewModel(IEventFacade eventFacade)
          : base(eventFacade)
        {
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// Contains no await, so the task is already complete when it returns.
        /// </summary>
        public override async Task<bool> CanShow()
        {
            return AppBuild.IsRestrictedBuild;
        }

        public void OpenOfficialAppWebPage()
        {
            _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(ConstResources.RestrictedVersionDownloadsPageUrl), "OpenOfficialAppWebPage", 33);
        }
    }
}
