/*
 * Bound list of file protection categories with their switches, kept in step with the file
 * protection manager. A load replaces the collection's contents from GetCategories. A switch
 * change stores the new value and then reloads, and a settings-changed message reloads as well. A
 * language change rewrites each category's title and description from its translation and assigns
 * a new collection. The constructor registers that language callback, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

/// <summary>
/// Lists the file protection categories (deep scan) and reloads them whenever their settings change
/// elsewhere.
/// </summary>
public class ThreatProtectionFilesScreenSettingsViewModel : Screen, IDisposable,
    IUiEventHandler<FileProtectionSettingsChanged>
{
    private readonly IFileProtectionManager _fileProtectionManager;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// A load refills this instance; in this class, only a language change assigns a new one.
    /// </summary>
    private BindableCollection<ThreatCategory> _threatCategories = new();

    public BindableCollection<ThreatCategory> ThreatCategories
    {
        get => _threatCategories;
        set
        {
            // Assigning the instance already held raises no notification.
            if (Equals(_threatCategories, value))
            {
                return;
            }

            _threatCategories = value;
            NotifyOfPropertyChange();
        }
    }

    public ThreatProtectionFilesScreenSettingsViewModel(IFileProtectionManager fileProtectionManager,
        ITranslationProvider translationProvider)
    {
        _fileProtectionManager = fileProtectionManager;
        _translationProvider = translationProvider;
        // Paired with StopExecutingOnLanguageChanged in Dispose.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public async Task Handle(FileProtectionSettingsChanged message, CancellationToken cancellationToken)
    {
        await SetupCategoriesAsync();
    }

    /// <summary>
    /// category.Enabled already holds the new switch value when this runs, and that value is what
    /// gets stored.
    /// </summary>
    public async Task ChangeStatus(ThreatCategory category)
    {
        // Reloaded after the toggle, so the list shows what the manager actually stored.
        await _fileProtectionManager.ToggleCategory(category.Id, category.Enabled);
        await SetupCategoriesAsync();
    }

    public async Task SetupCategoriesAsync()
    {
        // The list is fetched before Clear, so the bound rows stay in place while the manager call
        // is awaited.
        var categories = await _fileProtectionManager.GetCategories();
        ThreatCategories.Clear();
        ThreatCategories.AddRange(categories);
    }

    private void HandleLanguageChanged(object? sender, EventArgs args)
    {
        // The copy holds the same category objects, so their texts are updated in place and the
        // copy seeds the new collection.
        List<ThreatCategory> categories = new(ThreatCategories);
        foreach (var category in categories)
        {
            category.Title = category.Category.GetTranslation();
            category.Description = category.Category.GetTranslation(TranslationKeyType.Description);
        }

        // Assigning a new instance makes the setter raise a change for ThreatCategories, so bound
        // views reread every row with its new texts.
        ThreatCategories = new BindableCollection<ThreatCategory>(categories);
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
