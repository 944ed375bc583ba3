/*
 * Base for promo screens: closing publishes a close message through the event facade, and each
 * subclass decides whether it is shown by overriding CanShow.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Promos;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Promos
{
    public abstract class PromoViewModel : Screen
    {
        protected readonly IEventFacade EventFacade;

        protected PromoViewModel(IEventFacade eventFacade)
        {
            EventFacade = eventFacade;
        }

        public virtual void Close()
        {
            EventFacade.PublishOnUIThreadAsync(new PromoCloseMessage(), "Close", 19);
        }

        /// <summary>
        /// Defaults to false, so a promo that does not override this never reports itself as
        /// showable.
        /// </summary>
        public virtual async Task<bool> CanShow()
		{
			return false;
		}
	}
}
