/*
 * Bindable city entry for a checklist: DisplayName and IsChecked raise PropertyChanged only when
 * their values actually change. Id, Name and the command are plain settable properties that raise
 * no notification.
 */
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public class CityCard : INotifyPropertyChanged
{
    private bool _isChecked;

    public int? Id { get; set; }
    public string? Name { get; set; }

    private string? _displayName;
    public string? DisplayName
    {
        // Falls back to Name while no display name is set, so setting it back to null restores the
        // fallback; changes to Name raise no notification through this property.
        get => _displayName ?? Name;
        set
        {
            // Ordinal comparison, so a change that differs only in letter case still counts as a
            // change and notifies.
            if (string.Equals(_displayName, value, StringComparison.Ordinal)) { return; }

            _displayName = value;
            OnPropertyChanged();
        }
    }

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value)
            {
                return;
            }

            _isChecked = value;
            OnPropertyChanged();
        }
    }

    public IAsyncRelayCommand? OnCheckedChangedCommand { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
