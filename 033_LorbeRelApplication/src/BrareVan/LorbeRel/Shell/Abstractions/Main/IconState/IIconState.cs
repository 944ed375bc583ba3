/*
 * Exposes the Icon that the implementer currently shows.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

public interface IIconState
{
    Icon Icon { get; }
}
