/*
 * Builds a list entry for one country. It shows the country name and picks the left flag icon by
 * matching the country code against FlagIconType descriptions.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class CountryGroupListEntry : ListEntryBase
    {
        public CountryGroupListEntry(CountryList country)
        {
            Country = country;
            Text = country.CountryName;
            // The country code string is looked up among the FlagIconType values by description.
            var flag = country.CountryCode.GetValueFromDescription<FlagIconType>();
            LeftFlagIconType = flag;
            ShowLeftIcon = true;
        }

        public CountryList Country { get; }
    }
}
