using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

/// <summary>
/// Base view model for message boxes.
/// </summary>
public abstract class BaseMessageBoxViewModel : Screen
{
    /// <summary>
    /// Defaults to Cancel, so a dialog closed without any button click reports Cancel.
    /// </summary>
    private ConfirmationDialogResult _result = ConfirmationDialogResult.Cancel;

    /// <summary>
    /// Set before the close request, so the value is already in place when closing completes. Only
    /// the button handlers can change it.
    /// </summary>
    public ConfirmationDialogResult Result
    {
        get => _result;
        private set
        {
            if (_result == value)
            {
                return;
            }

            _result = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Invoked when the primary dialog button is clicked.
    /// </summary>
    public virtual async Task OnPrimaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Accept;
        // Closing with true marks acceptance; secondary passes false, and tertiary passes no
        // dialog result.
        await TryCloseAsync(true);
    }

    /// <summary>
    /// Invoked when the secondary dialog button is clicked.
    /// </summary>
    public virtual async Task OnSecondaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Decline;
        await TryCloseAsync(false);
    }

    /// <summary>
    /// Invoked when the tertiary (usually cancel or close) button is clicked.
    /// </summary>
    public virtual async Task OnTertiaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Cancel;
        await TryCloseAsync();
    }
}
