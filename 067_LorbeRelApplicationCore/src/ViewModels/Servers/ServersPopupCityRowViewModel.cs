/*
 * Popup region row for a city, holding its server rows, with its id fixed to "city".
 */
using System.Collections.Generic;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupCityRowViewModel : ServersPopupRegionRowViewModel
    {
        public ServersPopupCityRowViewModel(IEnumerable<ServersPopupRowViewModel> servers, string name) : base(
            servers,
            name,
            "city")
        {
        }
    }
}
