/*
 * Base for entries in the side panel lists. On top of SidePanelConnectable it adds the group the
 * entry is listed under and an open flag that Activate and Deactivate switch. It also adds a
 * dashboard-origin flag and the VPN state. Each kind of entry supplies the abstract Connect and
 * More actions. Every setter stores and notifies only when the value actually changes.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public abstract class SidePanelItemViewModel : SidePanelConnectable
    {
        private bool _isOpen;
        private bool _isFromDashboard;
        private VpnState _state;
        /// <summary>
        /// Set only by the constructor that takes an Enum; entries built from a name or a caption
        /// leave it null.
        /// </summary>
        public Enum TranslatableValue { get; }

        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, string name) : base(name)
        {
            GroupId = group;
        }

        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, Enum translatableValue, ITranslationProvider translationProvider)
            : base(translatableValue, translationProvider)
        {
            TranslatableValue = translatableValue;
            GroupId = group;
        }

        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, string name, string caption, int count, bool isVirtual,
            TranslationKeys serverVirtual, TranslationKeys citiesAvailable,ITranslationProvider translationProvider)
            : base(name, caption, count, isVirtual, serverVirtual, citiesAvailable, translationProvider)
        {
            GroupId = group;
        }

        protected SidePanelItemViewModel(SidePanelGroupDescriptor group, string name, string caption, bool isVirtual, TranslationKeys serverVirtual,
            ITranslationProvider translationProvider)
            : base(name, caption, isVirtual, serverVirtual, translationProvider)
        {
            GroupId = group;
        }

        /// <summary>
        /// Every constructor requires the group, and it is fixed for the entry's lifetime.
        /// </summary>
        public SidePanelGroupDescriptor GroupId { get; }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                if (_isOpen == value)
                {
                    return;
                }

                _isOpen = value;
                NotifyOfPropertyChange(nameof(IsOpen));
            }
        }

        public bool IsFromDashboard
        {
            get => _isFromDashboard;
            set
            {
                if (_isFromDashboard == value)
                {
                    return;
                }

                _isFromDashboard = value;
                NotifyOfPropertyChange(nameof(IsFromDashboard));
            }
        }

        /// <summary>
        /// Defaults to true; a subclass overrides it to disable its options button.
        /// </summary>
        public virtual bool MoreOptionsButtonEnabled => true;

        /// <summary>
        /// Only sets IsOpen; this is not Caliburn screen activation.
        /// </summary>
        public void Activate()
        {
            IsOpen = true;
        }

        public void Deactivate()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Set from outside; the entry only stores the value and raises a notification.
        /// </summary>
        public VpnState State
        {
            get => _state;
            set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;
                NotifyOfPropertyChange(nameof(State));
            }
        }

        public abstract void More(object selected);

        /// <summary>
        /// SidePanelRecentViewModel's implementation returns before its connection actually starts.
        /// </summary>
        public abstract Task Connect();

        /// <summary>
        /// Empty by default; subclasses override it to refresh texts built from translations.
        /// </summary>
        public virtual void UpdateTranslationValues()
        {
        }
    }
}
