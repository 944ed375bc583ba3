/*
 * Options for the never-subscribed dialog; FromReference stays null unless set.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public class NeverSubscribedDialogOptions : ICommonDialogOptions
{
    public string FromReference { get; init; }
}
