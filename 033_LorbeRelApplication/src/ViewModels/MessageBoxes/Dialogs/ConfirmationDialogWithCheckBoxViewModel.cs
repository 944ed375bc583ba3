/*
 * Builds a confirmation dialog from a DialogPropertiesWithCheckBox and adds one bindable checkbox
 * whose checked state the caller can read after the dialog closes.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

public class ConfirmationDialogWithCheckBoxViewModel : ConfirmationDialogViewModel
{
    /// <summary>
    /// A null Title or Message becomes an empty string. The three button contents are passed
    /// through as they are. No action Type is forwarded, so Action stays null.
    /// </summary>
    public ConfirmationDialogWithCheckBoxViewModel(DialogPropertiesWithCheckBox properties)
        : base(
            properties.Title ?? string.Empty,
            properties.Message ?? string.Empty,
            properties.YesButton.Content,
            properties.NoButton.Content,
            properties.CancelButton.Content,
            properties.IsLarge)
    {
        this.CheckBoxText = properties.CheckBoxText;
    }

    public string CheckBoxText { get; }

    private bool _checkboxChecked;

    /// <summary>
    /// This is the only mutable state. It notifies only on a real change.
    /// </summary>
    public bool CheckboxChecked
    {
        get
        {
            return this._checkboxChecked;
        }
        set
        {
            if (this._checkboxChecked == value)
            {
                return;
            }

            this._checkboxChecked = value;
            this.NotifyOfPropertyChange(nameof(this.CheckboxChecked));
        }
    }
}
