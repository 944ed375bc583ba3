using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// A named area of the shell layout that modules fill with their views.
/// </summary>
public interface IZone
{
    string Key { get; }

    void RemoveView(FrameworkElement view);
}
