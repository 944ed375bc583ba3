/*
 * Same as StayConnectedToVpnDialogViewModel: a message box view model with one bindable checkbox
 * flag, kept as a separate type.
 */
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.ViewModels.Connection.States;

public class StayConnectedToVpnDialogWithoutBackgroundProcessViewModel : BaseMessageBoxViewModel
{
    private bool _checkboxChecked;

    public bool CheckboxChecked
    {
        get => _checkboxChecked;

        set
        {
            // Skipping equal values keeps bindings from being notified when nothing changed.
            if (_checkboxChecked == value)
            {
                return;
            }

            _checkboxChecked = value;
            NotifyOfPropertyChange(nameof(CheckboxChecked));
        }
    }
}
