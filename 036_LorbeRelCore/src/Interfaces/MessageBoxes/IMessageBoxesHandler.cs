using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.MessageBoxes;

/// <summary>
/// Shows modal message boxes and reports form names to analytics.
/// </summary>
public interface IMessageBoxesHandler
{
    /// <summary>
    /// Shows message box with yes, no and cancel options.
    /// </summary>
    /// <param name="title">Message box title.</param>
    /// <param name="message">Message to display in the message box.</param>
    /// <param name="yesButtonText">Yes button title.</param>
    /// <param name="noButtonText">No button title.</param>
    /// <param name="cancelButtonText">Cancel button title.</param>
    /// <param name="analyticsItemName">Name of the form sent to analytics.</param>
    /// <returns>true when yes button is pressed, false when no button is pressed or null when message should not be shown.</returns>
    Task<bool?> ShowYesNoCancelDialog(
        string title,
        string message,
        string yesButtonText,
        string noButtonText,
        string cancelButtonText,
        string analyticsItemName = "");

    /// <summary>
    /// Shows message box with yes and no buttons.
    /// </summary>
    /// <param name="title">Message box title.</param>
    /// <param name="message">Message to display in the message box.</param>
    /// <param name="yesButtonText">Yes button title.</param>
    /// <param name="noButtonText">No button title.</param>
    /// <param name="isLarge">Whether the window is big or small.</param>
    /// <param name="defaultValue">Default value that is returned in case a different factor cancels showing of the dialog.</param>
    /// <param name="analyticsItemName">Name of the form sent to analytics.</param>
    /// <param name="formReference">Source of the showed dialog (form's analytic).</param>
    /// <returns>Task containing DialogResult value.</returns>
    Task<bool> ShowYesNoDialog(
        string title,
        string message,
        string yesButtonText,
        string noButtonText,
        bool isLarge = false,
        bool defaultValue = false,
        string analyticsItemName = "",
        ConnectionSource? formReference = null);

    /// <summary>
    /// Shows message box with yes and cancel buttons.
    /// </summary>
    /// <param name="title">Message box title.</param>
    /// <param name="message">Message to display in the message box.</param>
    /// <param name="yesButtonText">Yes button title.</param>
    /// <param name="cancelButtonText">Cancel button title.</param>
    /// <param name="isLarge">Whether the window is big or small.</param>
    /// <param name="analyticsItemName">Name of the form sent to analytics.</param>
    /// <returns>true when yes button is pressed, false when cancel button is pressed or null when message should not be shown.</returns>
    Task<bool?> ShowYesCancelDialog(
        string title,
        string message,
        string yesButtonText,
        string cancelButtonText,
        bool isLarge = false,
        string analyticsItemName = "");

    /// <summary>
    /// Shows message box with one button.
    /// </summary>
    /// <param name="title">Message box title.</param>
    /// <param name="message">Message to display in the message box.</param>
    /// <param name="okButtonText">Button title.</param>
    /// <param name="isLarge">Whether the window is big or small.</param>
    /// <param name="defaultValue">Default value that is returned in case a different factor cancels showing of the dialog.</param>
    /// <param name="analyticsItemName">Name of the form sent to analytics.</param>
    /// <returns>Task containing DialogResult value.</returns>
    Task<bool> ShowOkDialog(
        string title,
        string message,
        string okButtonText,
        bool isLarge = false,
        bool defaultValue = false,
        string analyticsItemName = "");
}
