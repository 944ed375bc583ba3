/*
 * Outcome of a confirmation dialog; Cancel is the zero value, so a default result reads as Cancel.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

public enum ConfirmationDialogResult
{
    Cancel,
    Accept,
    Decline,
}
