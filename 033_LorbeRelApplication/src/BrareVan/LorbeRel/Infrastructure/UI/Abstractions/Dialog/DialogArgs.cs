/*
 * Passed to a button callback, naming the button that was clicked.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public record DialogArgs(ButtonIndex ClickedButton);
