/*
 * Connecting-state view model for a standard server connection, carrying a country code, city
 * name, country name and server group for the view. Each value has a private setter that notifies
 * bindings only on a real change. Each also has a public With method that sets it and returns the
 * instance, so callers can chain all four in any order. The inherited WithAutoConnect returns the
 * base type, so it belongs at the end of such a chain.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting
{
    public class ConnectingToStandardViewModel : BaseConnectingViewModel
    {
        /// <summary>
        /// Strings start empty rather than null and the group starts Undefined, so the view has
        /// values to bind before any With method runs.
        /// </summary>
        private string _countryCode = string.Empty;
        private string _cityName = string.Empty;
        private string _countryName = string.Empty;
        private ServerGroup _serverGroup = ServerGroup.Undefined;

        public ConnectingToStandardViewModel(
            ICommandFactory commandFactory,
            IEventFacade eventFacade,
            ICardLayoutStateController cardLayoutStateController,
            ILogger<BaseConnectingViewModel> logger,
            IAutoConnectSettingManager autoConnectSettingManager)
            : base(commandFactory, eventFacade, cardLayoutStateController, logger, autoConnectSettingManager)
        {
        }

        public string CountryCode
        {
            get => _countryCode;
            private set
            {
                // Ordinal, case-sensitive comparison: going from "de" to "DE" is a change and
                // notifies, while setting "DE" twice notifies once.
                if (string.Equals(_countryCode, value, StringComparison.Ordinal)) return;

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        public string CityName
        {
            get => _cityName;
            private set
            {
                if (string.Equals(_cityName, value, StringComparison.Ordinal)) return;

                _cityName = value;
                NotifyOfPropertyChange(nameof(CityName));
            }
        }

        public string CountryName
        {
            get => _countryName;
            private set
            {
                if (string.Equals(_countryName, value, StringComparison.Ordinal)) return;

                _countryName = value;
                NotifyOfPropertyChange(nameof(CountryName));
            }
        }

        public ServerGroup ServerGroup
        {
            get => _serverGroup;
            private set
            {
                if (_serverGroup == value) return;

                _serverGroup = value;
                NotifyOfPropertyChange(nameof(ServerGroup));
            }
        }

        /// <summary>
        /// Sets only the code; the display name comes separately through WithCountryName, and
        /// nothing here keeps the two in step.
        /// </summary>
        public ConnectingToStandardViewModel WithCountry(string countryCode)
        {
            CountryCode = countryCode;
            return this;
        }

        public ConnectingToStandardViewModel WithCityName(string cityName)
        {
            CityName = cityName;
            return this;
        }

        public ConnectingToStandardViewModel WithCountryName(string countryName)
        {
            CountryName = countryName;
            return this;
        }

        /// <summary>
        /// Passing the current group again raises no notification, since the setter compares before
        /// storing.
        /// </summary>
        public ConnectingToStandardViewModel WithServerGroup(ServerGroup serverGroup)
        {
            ServerGroup = serverGroup;
            return this;
        }
    }
}
