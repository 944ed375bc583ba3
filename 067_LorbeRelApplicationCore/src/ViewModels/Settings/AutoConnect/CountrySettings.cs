namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    using LorbeRel.Application.Core.ViewModels.Settings.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of settings for a country including the country's cities.
    /// </summary>
    public struct CountrySettings
    {
        /// <summary>
        /// Gets an empty settings object.
        /// </summary>
        public static CountrySettings Empty => new CountrySettings { IsEmpty = true };

        /// <summary>
        /// Gets or sets a value indicating whether country has no assigned best cities.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether best cities can be shown.
        /// </summary>
        public bool ShowCity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether first pinned city should be selected.
        /// </summary>
        public bool IsPinnedItemCountrySelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether pinned virtual city should be selected.
        /// </summary>
        public bool IsPinnedItemCityIpSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether selected city should be reset.
        /// </summary>
        public bool SelectedCityReset { get; set; }

        /// <summary>
        /// Gets or sets l list of cities.
        /// </summary>
        public List<CityGroupListEntry> Cities { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public CountryGroupListEntry Country { get; set; }
    }
}
