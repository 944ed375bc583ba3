namespace LorbeRel.Core.Interfaces.Application;

/// <summary>
/// Modal message boxes; a confirmation answers true, false, or null when the box was closed.
/// </summary>
public interface IMessageBoxService
{
    void ShowOkayConfirmation(string text, bool isCopyable = false);

    bool? ShowYesNoConfirmation(string text, string yesText, string noText);

    bool? ShowYesCancelConfirmation(string text, string yesText);
}
