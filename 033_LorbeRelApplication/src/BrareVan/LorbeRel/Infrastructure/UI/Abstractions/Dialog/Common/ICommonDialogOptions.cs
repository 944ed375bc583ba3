/*
 * Empty marker shared by every options type that ICommonDialogProvider.Show accepts.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public interface ICommonDialogOptions
{
}
