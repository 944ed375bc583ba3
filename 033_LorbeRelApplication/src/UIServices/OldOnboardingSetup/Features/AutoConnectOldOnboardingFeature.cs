/*
 * Onboarding option that, when saved, stores a fixed list of auto-connect types in persisted
 * settings. Its checked state follows AutoConnectValueChanged events and also decides whether
 * animation is allowed. Its weight of zero puts it in the same save group as the other zero-weight
 * features.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.OldOnboarding;
using LorbeRel.Core.Messages.OldOnboarding;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup.Features;

public class AutoConnectOldOnboardingFeature : PropertyChangedBase, IOldOnboardingFeature, IEventHandler<AutoConnectValueChanged>
{
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private bool _isChecked;
    private List<AutoConnectType> _items;

    public AutoConnectOldOnboardingFeature(IAutoConnectPersistedSettings autoConnectSettings)
    {
        _autoConnectSettings = autoConnectSettings;
        // Default selection, in this order; Save writes exactly this list unless Items is
        // replaced.
        Items = [AutoConnectType.AnyAvailable, AutoConnectType.Fastest, AutoConnectType.Last];
        Weight = 0;
        IsChecked = true;
        IsEnabled = true;
    }

    public int Weight { get; }
    public bool AllowsAnimation => _isChecked;

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value) return;
            Set(ref _isChecked, value);
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabled { get; }

    public List<AutoConnectType> Items
    {
        get => _items;
        set
        {
            // Equals on two lists compares references, so assigning a new list with the same
            // contents still raises a change notification.
            if (Equals(_items, value)) return;
            _items = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Save()
    {
        // Items are written whether or not IsChecked is set; the string is passed along with the
        // selected types.
        _autoConnectSettings
            .SetSelectedAutoConnectTypes(Items.ToArray(), "AutoConnect onboarding");
        return Task.CompletedTask;
    }

    public Task Handle(AutoConnectValueChanged notification, CancellationToken cancellationToken)
    {
        // Keeps the checkbox in line with auto-connect being switched elsewhere; the setter
        // ignores a value equal to the current one.
        IsChecked = notification.IsEnabled;
        return Task.CompletedTask;
    }
}
