using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Notifications;

/// <summary>
/// The notifications panel opened from the title bar button; each toggle opens or closes it.
/// </summary>
public class NotificationPanelViewModel : Screen
{
    private bool _isOpen;

    public bool IsOpen
    {
        get => _isOpen;
        private set
        {
            if (_isOpen == value) return;
            _isOpen = value;
            NotifyOfPropertyChange(nameof(IsOpen));
        }
    }

    public Task ToggleNotifications()
    {
        IsOpen = !IsOpen;
        return Task.CompletedTask;
    }
}
