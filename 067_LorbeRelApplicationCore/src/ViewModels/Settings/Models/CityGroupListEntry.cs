/*
 * Builds a list entry for one city. The entry shows the city name with a geolocation icon on the
 * left and exposes the CityList it was built from.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    /// <summary>
    /// Represents item in the list of country's cities.
    /// </summary>
    public class CityGroupListEntry : ListEntryBase
    {
        public CityGroupListEntry(CityList cityList)
        {
            CityList = cityList;
            Text = cityList.CityName;
            // ShowLeftIcon has to be set for the LeftIconType assigned below to be shown.
            ShowLeftIcon = true;
            LeftIconType = IconTypes.Geolocation;
        }

        public CityList CityList { get; }
    }
}
