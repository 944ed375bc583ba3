/*
 * Serves as the shared base for search result rows: it keeps the display name, the side panel
 * group the result belongs to, whether the row is selected and its VPN state, each settable value
 * raising change notification, and leaves Connect to each concrete result type.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public abstract class SearchItemViewModel : SidePanelConnectable
    {
        private bool _isSelected;
        private VpnState _state;

        protected SearchItemViewModel(SidePanelGroupDescriptor group, string name) : base(name)
        {
            GroupId = group;
            Name = name;
        }

        public string Name { get; }

        public SidePanelGroupDescriptor GroupId { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public VpnState State
        {
            get => _state;
            set => Set(ref _state, value);
        }

        public abstract Task Connect();
    }
}
