/*
 * Wraps a City as a list entry that shows a pin icon on the left. The one-argument constructor
 * uses the city's own name as the displayed text.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class CityGroupListEntry : ListEntryBase
{
    public CityGroupListEntry(City city)
        : this(city, city.CityName)
    {
    }

    public CityGroupListEntry(City city, string displayName)
    {
        City = city;
        Text = displayName;

        ShowLeftIcon = true;
        LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Pin;
    }

    public City City { get; }
}
