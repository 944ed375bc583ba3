/*
 * Options for the not-subscribed dialog: FromReference and Email, both null unless set.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public class NotSubscribedDialogOptions : ICommonDialogOptions
{
    public string FromReference { get; init; }

    public string Email { get; init; }
}
