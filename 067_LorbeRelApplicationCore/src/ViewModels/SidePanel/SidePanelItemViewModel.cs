/*
 * Base for side panel entries that belong to a group, can be connected to and offer a more-options
 * action. IsOpen can change only through Activate and Deactivate. State holds a VPN state that
 * subclasses set for display.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public abstract class SidePanelItemViewModel : SidePanelConnectable
    {
        bool _isOpen;

        private VpnState _state;

        public SidePanelGroupDescriptor GroupId { get; }

        public bool IsOpen
        {
            get => _isOpen;
            private set => Set(ref _isOpen, value);
        }

        /// <summary>
        /// Enabled by default; subclasses can override this to disable the options button.
        /// </summary>
        public virtual bool MoreOptionsButtonEnabled => true;

        public void Activate() => IsOpen = true;
        public void Deactivate() => IsOpen = false;


        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, string name) : base(name)
        {
            GroupId = group;
        }

        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, System.Enum translatableValue, ITranslationProvider translationProvider)
            : base(translatableValue, translationProvider)
        {
            GroupId = group;
        }

        public abstract void More(object selected);
        public abstract Task Connect();

        public VpnState State
        {
            get => _state;
            set => Set(ref _state, value);
        }
    }
}
