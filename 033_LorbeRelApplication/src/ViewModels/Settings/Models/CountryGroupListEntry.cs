/*
 * Wraps a Country as a list entry whose left icon is the flag found by matching the country code
 * against the FlagType descriptions. The one-argument constructor displays the country's name.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class CountryGroupListEntry : ListEntryBase
{
    public CountryGroupListEntry(Country country)
        : this(country, country.CountryName)
    {
    }

    public CountryGroupListEntry(Country country, string displayName)
    {
        Country = country;
        Text = displayName;

        LeftFlagIconType = country.CountryCode.GetValueFromDescription<Melranex.UI.Controls.Controls.Icons.FlagType>();
        ShowLeftIcon = true;
    }

    public Country Country { get; }
}
