/*
 * Holds the expand state of the recent-connections header; it starts expanded and raises a change
 * notification only when the value actually changes.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class RecentConnectionsHeaderViewModel : Screen
    {
        private bool _isExpanded = true;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
