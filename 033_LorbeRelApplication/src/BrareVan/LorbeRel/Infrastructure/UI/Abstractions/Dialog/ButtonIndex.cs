/*
 * Identifies which dialog button was pressed, or that the dialog was closed instead.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public enum ButtonIndex
{
    Primary,
    Secondary,
    Closed,
}
