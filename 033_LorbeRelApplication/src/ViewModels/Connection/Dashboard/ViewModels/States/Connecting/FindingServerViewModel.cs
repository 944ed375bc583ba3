/*
 * Connecting-state view model shown while a server is still being found. It holds an optional
 * country code and a translation key for the title, which defaults to Connecting. IsCountryKnown
 * is derived from the code rather than stored, so the code's setter raises change notifications
 * for both.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting
{
    public class FindingServerViewModel : BaseConnectingViewModel
    {
        private string _countryCode = string.Empty;
        private TranslationKeys _titleKey = TranslationKeys.Connecting;

        public FindingServerViewModel(
            ICommandFactory commandFactory,
            IEventFacade eventFacade,
            ICardLayoutStateController cardLayoutStateController,
            ILogger<BaseConnectingViewModel> logger,
            IAutoConnectSettingManager autoConnectSettingManager)
            : base(commandFactory, eventFacade, cardLayoutStateController, logger, autoConnectSettingManager)
        {
        }

        /// <summary>
        /// Null and empty both count as unknown.
        /// </summary>
        public bool IsCountryKnown => !string.IsNullOrEmpty(CountryCode);

        public string CountryCode
        {
            get => _countryCode;
            private set
            {
                if (string.Equals(_countryCode, value, StringComparison.Ordinal)) return;

                _countryCode = value;
                // Needed because IsCountryKnown has no setter to notify on its own. Going from ""
                // to "se" notifies both, with IsCountryKnown turning true. Going from "" to null
                // also notifies both, though IsCountryKnown stays false.
                NotifyOfPropertyChange(nameof(IsCountryKnown));
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        public TranslationKeys TitleKey
        {
            get => _titleKey;
            private set
            {
                if (_titleKey == value) return;

                _titleKey = value;
                NotifyOfPropertyChange(nameof(TitleKey));
            }
        }

        public FindingServerViewModel WithCountry(string countryCode)
        {
            CountryCode = countryCode;
            return this;
        }

        /// <summary>
        /// Replaces the default Connecting title; passing the same key again raises no
        /// notification.
        /// </summary>
        public FindingServerViewModel WithTitleKey(TranslationKeys titleKey)
        {
            TitleKey = titleKey;
            return this;
        }
    }
}
