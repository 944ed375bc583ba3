/*
 * Exposes the auto-connect choice as a bindable onboarding feature: the constructor fills Items
 * with three auto-connect types and starts checked, Handle mirrors each AutoConnectValueChanged
 * notification into IsChecked, and Save writes the Items list through the persisted settings.
 * Property setters raise change notifications only when the value differs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterSingleton]
public class AutoConnectOnboardingFeature : PropertyChangedBase,
    IOnboardingFeature,
    IEventHandler<AutoConnectValueChanged>
{
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private bool _isChecked;
    private List<AutoConnectType> _items;

    public AutoConnectOnboardingFeature(IAutoConnectPersistedSettings autoConnectSettings)
    {
        _autoConnectSettings = autoConnectSettings;

        Items = [
            AutoConnectType.OnUntrustedNetwork,
            AutoConnectType.OnAllNetworks,
            AutoConnectType.Off
        ];
        // Weight orders saving in OnboardingFeatureEnabler, which saves lower weights first, so
        // this feature (0) is saved before the kill-switch feature (2).
        Weight = 0;
        IsChecked = true;
        IsEnabled = true;
    }

    public int Weight { get; }
    /// <summary>
    /// Reads the backing field directly, so it follows IsChecked, including values set by Handle.
    /// </summary>
    public bool AllowsAnimation => _isChecked;
    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value)
            {
                return;
            }

            Set(ref _isChecked, value);
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabled { get; }
    public List<AutoConnectType> Items {
        get => _items;
        set {
            if (Equals(_items, value)) { 
                return;
            }

            _items = value;
            NotifyOfPropertyChange();
        }
    }
    public Task Save()
    {
        // The whole Items list is written whatever IsChecked holds, and a fixed text argument is
        // passed along with it.
        _autoConnectSettings.SetSelectedAutoConnectTypes(Items.ToArray(), $"AutoConnect onboarding");

        return Task.CompletedTask;
    }

    public Task Handle(AutoConnectValueChanged notification, CancellationToken cancellationToken)
    {
        IsChecked = notification.IsEnabled;
        return Task.CompletedTask;
    }
}
