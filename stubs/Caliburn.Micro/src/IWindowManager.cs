// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
namespace Caliburn.Micro
{
    /// <summary>
    /// Shows a view model in a window, a modal dialog or a popup, its view found by ViewLocator.
    /// </summary>
    public interface IWindowManager
    {
        Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null);

        Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null);

        Task ShowPopupAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null);
    }
}
