/*
 * Read-only list of file protection categories for the page shown while protection is off. The
 * owning page calls SetupCategories, which refills the list from the categories manager.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

/// <summary>
/// The file protection categories shown, without switches, while the feature is off.
/// </summary>
public class ThreatProtectionFilesScreenDisabledSettingsViewModel : Screen
{
    private readonly IFileProtectionCategoriesManager _categoriesManager;

    public BindableCollection<ThreatCategory> ThreatCategories { get; } = new();

    public ThreatProtectionFilesScreenDisabledSettingsViewModel(IFileProtectionCategoriesManager categoriesManager)
    {
        _categoriesManager = categoriesManager;
    }

    /// <summary>
    /// Clears first, so a repeated call replaces the rows instead of adding duplicates. The same
    /// collection instance stays bound throughout.
    /// </summary>
    public void SetupCategories()
    {
        ThreatCategories.Clear();
        ThreatCategories.AddRange(_categoriesManager.GetCategories());
    }
}
