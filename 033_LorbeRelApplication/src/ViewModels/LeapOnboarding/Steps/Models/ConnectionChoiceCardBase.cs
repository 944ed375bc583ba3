/*
 * Base for selectable connection-choice cards. The constructor fixes the click command, automation
 * id and optional chosen server, and IsSelected is the only mutable state, notifying bindings when
 * it changes. Derived cards supply a translation key, which becomes the accessibility name unless
 * AccessibilityName is overridden.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public abstract class ConnectionChoiceCardBase : PropertyChangedBase, IAccessibilityNamed
{
    private bool _isSelected;

    protected ConnectionChoiceCardBase(
        IAsyncRelayCommand onClickCommand,
        string automationId,
        Server? chosenServer = null,
        bool isSelected = false)
    {
        OnClickCommand = onClickCommand;
        AutomationId = automationId;
        ChosenServer = chosenServer;
        // Writes the field directly, so the initial selection raises no change notification.
        _isSelected = isSelected;
    }

    public IAsyncRelayCommand OnClickCommand { get; }
    public string AutomationId { get; }
    public Server? ChosenServer { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value)
            {
                return;
            }

            _isSelected = value;
            NotifyOfPropertyChange();
        }
    }

    public abstract TranslationKeys AccessibilityNameKey { get; }
    public virtual string? AccessibilityName => AccessibilityNameKey.GetEnumValue();
}
