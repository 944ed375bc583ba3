/*
 * Carries the fixed text, the size flag and an optional Type for a confirmation message box. Every
 * value is set once in the constructor and exposed as get-only.
 */
using System;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

public class ConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Callers may leave out the third button text, which defaults to an empty string, isLarge,
    /// which defaults to false, and action, which defaults to null. Action is stored as a Type
    /// only; nothing here creates an instance from it or calls it.
    /// </summary>
    public ConfirmationDialogViewModel(
        string title,
        string message,
        string primaryButtonText,
        string secondaryButtonText,
        string tertiaryButtonText = "",
        bool isLarge = false,
        Type? action = null)
    {
        this.Title = title;
        this.Message = message;
        this.PrimaryButtonText = primaryButtonText;
        this.SecondaryButtonText = secondaryButtonText;
        this.TertiaryButtonText = tertiaryButtonText;
        this.IsLarge = isLarge;
        this.Action = action;
    }

    public string Title { get; }

    public string Message { get; }

    public string PrimaryButtonText { get; }

    public string SecondaryButtonText { get; }

    public string TertiaryButtonText { get; }

    public bool IsLarge { get; }

    public Type? Action { get; }
}
