/*
 * Before the root view is shown, applies the startup language and then publishes an
 * InitialLocalizationLanguageSet event carrying the analytics description of that language.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Core.Services.Localization
{
    public class LocalizationManagerInitializer : IBeforeDisplayRootView, IAppEvent
    {
        private readonly ILocalizationManager _localizationManager;
        private readonly IEventFacade _eventFacade;

        public LocalizationManagerInitializer(ILocalizationManager localizationManager, IEventFacade eventFacade)
        {
            _localizationManager = localizationManager;
            _eventFacade = eventFacade;
        }

        public async Task OnBeforeDisplayRootView()
        {
            _localizationManager.SetDefaultStartupLanguage();
            // Runs after SetDefaultStartupLanguage, so the published language is the one just
            // applied and saved.
            await _eventFacade.Publish(new InitialLocalizationLanguageSet(_localizationManager.GetCurrentLanguage().GetAnalyticsDescription()));
        }
    }
}
