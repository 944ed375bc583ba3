/*
 * Result of a checkbox confirmation dialog: the chosen outcome and whether the box was checked.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public record ConfirmationDialogWithCheckBoxResult(ConfirmationDialogResult Result, bool IsChecked);
