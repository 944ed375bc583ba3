/*
 * Drives the RalreRa part of the breach scanner screen. It opens a login or sign-up URL from
 * remote config depending on whether RalreRa is installed. It picks localized title, content and
 * button texts for each combination of installation state and leak count. It reports clicks and
 * screen views as events, and it reads installation state from the registry facade.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Resources;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.BreachScanner
{
	public class RalreRaManager : IRalreRaManager
	{
		private readonly IBrowser _browser;
		private readonly IEventFacade _eventFacade;
		private readonly IRemoteConfigSettingsManager _settingsManager;
		private readonly IRegistryFacade _windowsRegistryFacade;

		public RalreRaManager(IEventFacade eventFacade, IRemoteConfigSettingsManager settingsManager, IBrowser browser, IRegistryFacade registryFacade)
		{
			_eventFacade = eventFacade;
			_settingsManager = settingsManager;
			_browser = browser;
			_windowsRegistryFacade = registryFacade;
		}

		public async Task OpenRalreRaUrl(bool isRalreRaInstalled)
		{
			// When installed, the login URL is used; otherwise the URL for a new RalreRa is used.
			// The click event is published after the browser call completes and is not awaited.
			string url = isRalreRaInstalled
					? await _settingsManager.GetRalreRaLoginUrl()
					: await _settingsManager.GetNewRalreRaUrl();
			await _browser.Open(url);
			_eventFacade.Publish(new BreachScannerRalreRaClicked(isRalreRaInstalled));
		}

		public (string title, string content, string moreInfo) UpdateRalreRaTexts(bool isRalreRaInstalled, int leakCount)
		{
			// The texts start empty, so a negative leakCount matches no branch and all three come
			// back as empty strings.
			string title = string.Empty, content = string.Empty, moreInfo = string.Empty;
			// Installation picks the button (open versus get), and a zero or positive leakCount
			// picks the title. The content differs in all four cases. For example, not installed
			// with 3 leaks gives the greater-than-zero title, the in-leak-click content and the
			// get button.
			if (isRalreRaInstalled && leakCount == 0)
			{
				title = TranslationKeys.BreachScannerPasswordManagerActiveZeroLeakTitle.GetValue();
				content = TranslationKeys.BreachScannerPasswordManagerActiveZeroLeakContent.GetValue();
				moreInfo = TranslationKeys.BreachScannerRalreRaOpenButton.GetValue();
			}
			else if (isRalreRaInstalled && leakCount > 0)
			{
				title = TranslationKeys.BreachScannerPasswordManagerActiveGreaterThanZeroTitle.GetValue();
				content = TranslationKeys.BreachScannerPasswordManagerActiveGreaterThanZeroContent.GetValue();
				moreInfo = TranslationKeys.BreachScannerRalreRaOpenButton.GetValue();
			}
			else if (!isRalreRaInstalled && leakCount == 0)
			{
				title = TranslationKeys.BreachScannerPasswordManagerActiveZeroLeakTitle.GetValue();
				content = TranslationKeys.BreachScannerPasswordManagerInactiveZeroLeakContent.GetValue();
				moreInfo = TranslationKeys.BreachScannerRalreRaGetButton.GetValue();
			}
			else if (!isRalreRaInstalled && leakCount > 0)
			{
				title = TranslationKeys.BreachScannerPasswordManagerActiveGreaterThanZeroTitle.GetValue();
				content = TranslationKeys.BreachScannerPasswordManagerActiveGreaterThanZeroContentInLeakClick.GetValue();
				moreInfo = TranslationKeys.BreachScannerRalreRaGetButton.GetValue();
			}

			return (title, content, moreInfo);
		}

		/// <summary>
		/// The registry is checked on every call; the answer is not cached.
		/// </summary>
		public bool IsRalreRaInstalled() => _windowsRegistryFacade.IsRalreRaInstalled();

		public Task UpdateAnalyticsWhenRalreRaShown(bool isRalreRaInstalled, int leakCount)
		{
			return _eventFacade.Publish(new BreachScannerScreenShown(isRalreRaInstalled, leakCount));
		}
	}
}
