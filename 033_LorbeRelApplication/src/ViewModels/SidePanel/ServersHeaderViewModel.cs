/*
 * Holds the expand state of the servers header; it starts collapsed and raises a change
 * notification only when the value actually changes.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class ServersHeaderViewModel : Screen
    {
        private bool _isExpanded;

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
