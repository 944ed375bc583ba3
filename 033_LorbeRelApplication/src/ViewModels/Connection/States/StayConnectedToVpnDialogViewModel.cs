/*
 * Message box view model extended with one bindable checkbox flag.
 */
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.ViewModels.Connection.States;

public class StayConnectedToVpnDialogViewModel : BaseMessageBoxViewModel
{
    private bool _checkboxChecked;

    public bool CheckboxChecked
    {
        get => _checkboxChecked;

        set
        {
            // Equal values return early, so NotifyOfPropertyChange fires only on an actual change.
            if (_checkboxChecked == value)
            {
                return;
            }

            _checkboxChecked = value;
            NotifyOfPropertyChange(nameof(CheckboxChecked));
        }
    }
}
