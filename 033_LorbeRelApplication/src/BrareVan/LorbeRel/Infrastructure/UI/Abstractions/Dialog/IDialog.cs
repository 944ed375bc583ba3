/*
 * Exposes a dialog's result; the out modifier makes the interface covariant.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface IDialog<out TResult>
{
    TResult Result { get; }
}
