using System;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States
{
    /// <summary>
    /// Card shown while the connection is paused, naming the city and country it was paused on.
    /// The With methods set one value each and return this, so they chain like the other states.
    /// </summary>
    public class PausedViewModel : Screen
    {
        private string _cityName = string.Empty;
        private string _countryName = string.Empty;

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

        public PausedViewModel WithCityName(string cityName)
        {
            CityName = cityName;
            return this;
        }

        public PausedViewModel WithCountryName(string countryName)
        {
            CountryName = countryName;
            return this;
        }
    }
}
