/*
 * Shows the common dialog described by an ICommonDialogOptions object, asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;

public interface ICommonDialogProvider
{
    Task Show(ICommonDialogOptions dialogOptions);
}
