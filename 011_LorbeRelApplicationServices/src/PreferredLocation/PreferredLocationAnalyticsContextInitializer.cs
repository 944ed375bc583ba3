/*
 * Fills the preferred-location analytics context from the persisted preferred-location query. It
 * reads the server group and the fastest-chosen flag, and it looks up a country code and a city
 * name by their ids. The lookups are awaited one after another, and the setter is called once with
 * all four values.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Resources;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Services.PreferredLocation
{
    public sealed class PreferredLocationAnalyticsContextInitializer : IAnalyticsContext
    {
        private readonly IPreferredLocationAnalyticsContextSetter _contextSetter;
        private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
        private readonly IServerStore _serverStore;

        public PreferredLocationAnalyticsContextInitializer(
            IPreferredLocationAnalyticsContextSetter contextSetter,
            IPreferredLocationPersistedSettings preferredLocationSettings,
            IServerStore serverStore)
        {
            _contextSetter = contextSetter;
            _preferredLocationSettings = preferredLocationSettings;
            _serverStore = serverStore;
        }

        public async Task Set(IBridaLiaContext context)
        {
            var settingsQuery = await _preferredLocationSettings.GetPreferredLocationQuery();
            ServerGroup serverGroup = settingsQuery.ServerGroup;
            // A missing CountryId or CityId gives null instead of a lookup, so a query without a
            // location still sets the context. The city name is looked up within the query's
            // server group.
            string? countryCode = settingsQuery.CountryId.HasValue
                ? await _serverStore.GetCountryCode(settingsQuery.CountryId.Value)
                : null;
            string? cityName = settingsQuery.CityId.HasValue
                ? await _serverStore.GetCityName(serverGroup, settingsQuery.CityId.Value)
                : null;

            _contextSetter.SetAnalyticsContext(
                await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation(),
                serverGroup,
                countryCode,
                cityName);
        }
    }
}
