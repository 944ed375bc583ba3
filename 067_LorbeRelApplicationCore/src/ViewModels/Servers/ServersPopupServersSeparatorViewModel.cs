/*
 * Separator between server rows, never overloaded and excluded from counts.
 */
namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupServersSeparatorViewModel : ServersPopupRowViewModel
    {
        public ServersPopupServersSeparatorViewModel() : base("Separator", "Separator", false){}

        public override bool IsCountable { get => false;}
    }
}
