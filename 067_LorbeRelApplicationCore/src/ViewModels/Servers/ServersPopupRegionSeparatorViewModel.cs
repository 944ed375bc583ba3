/*
 * Region-level separator with no servers, named and identified as "Separator" and excluded from
 * counts.
 */
namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupRegionSeparatorViewModel : ServersPopupRegionRowViewModel
    {
        public ServersPopupRegionSeparatorViewModel() : base(null, "Separator", "Separator")
        {
        }

        public override bool IsCountable { get => false;}
    }
}
