using System.Collections.Generic;
using LorbeRel.Application.ViewModels.Settings.Models;

namespace LorbeRel.Application.ViewModels.Settings.AutoConnect
{
    /// <summary>
    /// Represents country auto connect settings.
    /// </summary>
    public struct CountrySettings
    {
        // Used by a dropdown component to understand if it should trigger a change event.
        public static CountrySettings Empty => new() { IsEmpty = true };

        /// <summary>
        /// Gets or sets the value indicating whether the settings are empty.
        /// This property is used by a dropdown component to determine whether it should trigger a change event.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether a country dropdown should show city restrictions.
        /// </summary>
        public bool ShowCity { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the country item is selected by the user.
        /// </summary>
        /// <remarks>
        /// If this property is set to false, the country dropdown should automatically select
        /// the first available suggested item.
        /// </remarks>
        public bool IsPinnedItemCountrySelected { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the city item with only static ip is selected by the user.
        /// </summary>
        /// <remarks>
        /// If this property is set to false, the country dropdown should automatically select
        /// the first available suggested item.
        /// </remarks>
        public bool IsPinnedItemCityIpSelected { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the city has been reset.
        /// </summary>
        public bool SelectedCityReset { get; set; }

        /// <summary>
        /// Gets or sets the list of cities.
        /// </summary>
        public List<CityGroupListEntry> Cities { get; set; }

        /// <summary>
        /// Gets or sets the selected country.
        /// </summary>
        public CountryGroupListEntry Country { get; set; }
    }
}
