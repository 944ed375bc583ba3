/*
 * Keeps a list with one file protection category, deep scan, whose enabled flag follows the
 * FilesDeepScanEnabled app setting. The constructor builds that entry and registers for language
 * changes so its title and description are translated again; Dispose removes that registration.
 * Toggling deep scan first sets the status on the file protection client, then saves the setting,
 * records analytics and publishes UI messages. Reads refresh the entry's flag from settings before
 * the list is returned, so settings stay the source of truth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.UIServices.ThreatProtection.FileProtection;

public class FileProtectionCategoriesManager : IFileProtectionCategoriesManager, IDisposable
{
    /// <summary>
    /// Negative id of the deep scan entry. ToggleCategory compares incoming ids with it, and any
    /// other id only produces the settings-changed message.
    /// </summary>
    private const int FilesDeepScanCategory = -2;
    private readonly IFileProtectionClient _fileProtectionClient;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAnalyticsSettingsManager _threatProtectionAnalyticsSettingsManager;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Callers of GetCategories receive this same list instance, so the objects they hold are the
    /// ones retranslated in UpdateTranslatedText.
    /// </summary>
    private List<ThreatCategory> _fileProtectionCategories = new List<ThreatCategory>();

    public FileProtectionCategoriesManager(
        IFileProtectionClient fileProtectionClient,
        IAppSettingsManager appSettingsManager,
        ITranslationProvider translationProvider,
        IThreatProtectionAnalytics analytics,
        IThreatProtectionAnalyticsSettingsManager threatProtectionAnalyticsSettingsManager,
        IEventFacade eventFacade)
    {
        _fileProtectionClient = fileProtectionClient;
        _appSettingsManager = appSettingsManager;
        _translationProvider = translationProvider;
        _analytics = analytics;
        _threatProtectionAnalyticsSettingsManager = threatProtectionAnalyticsSettingsManager;
        _eventFacade = eventFacade;

        CreateCategories();
        _translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
    }

    /// <summary>
    /// The answer comes straight from the saved deep scan setting, not from the list entries.
    /// </summary>
    public bool AreAllCategoriesEnabled()
    {
        return _appSettingsManager.Get().FilesDeepScanEnabled;
    }

    public void CreateCategories()
    {
        var filesDeepScanCategory = new ThreatCategory
        {
            Id = FilesDeepScanCategory,
            Enabled = _appSettingsManager.Get().FilesDeepScanEnabled,
            CanBeEnabled = true,
            Category = BlockableCategory.FilesDeepScan,
            CategoryArea = BlockableCategoryArea.Files,
            Title = BlockableCategory.FilesDeepScan.GetTranslation(),
            Description = BlockableCategory.FilesDeepScan.GetTranslation(TranslationKeyType.Description)
        };

        _fileProtectionCategories.Add(filesDeepScanCategory);
    }

    public List<ThreatCategory> GetCategories()
    {
        // First throws if the deep scan entry is missing. Enabled is copied from settings on every
        // call because ToggleCategory saves the setting but never updates the list entry.
        var fileProtectionCategory = _fileProtectionCategories.First(x => x.Category == BlockableCategory.FilesDeepScan);
        fileProtectionCategory.Enabled = _appSettingsManager.Get().FilesDeepScanEnabled;

        return _fileProtectionCategories;
    }
    
    public async Task ToggleDeepScan(bool enable)
    {
        await ToggleCategory(FilesDeepScanCategory, enable);
    }

    /// <summary>
    /// For the deep scan id, the client is updated before the setting is saved, so an exception
    /// from the client call leaves the setting unchanged. Any other id changes nothing, but
    /// FileProtectionSettingsChanged is still published.
    /// </summary>
    public async Task ToggleCategory(int categoryId, bool enabled)
    {
        if (categoryId == FilesDeepScanCategory)
        {
            await _fileProtectionClient.SetDeepScanStatus(enabled);
            _appSettingsManager.Save(x => x.FilesDeepScanEnabled = enabled);

            _analytics.DeepScanEnabled(enabled);
            await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.FilesDeepScan, enabled);
            
            // ThreatProtectionDeepScanEnabled is sent only when deep scan is switched on.
            // Switching it off sends only the general change message below.
            if (enabled)
            {
                await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionDeepScanEnabled());
            }
        }

        await _eventFacade.PublishOnUIThreadAsync(new FileProtectionSettingsChanged());
    }

    /// <summary>
    /// The event-handler signature lets this method be registered with the translation provider.
    /// Both arguments are ignored, and each entry is retranslated from its Category value.
    /// </summary>
    public void UpdateTranslatedText(object? o, EventArgs a)
    {
        foreach (var filesCategory in _fileProtectionCategories)
        {
            filesCategory.Title = filesCategory.Category.GetTranslation();
            filesCategory.Description = filesCategory.Category.GetTranslation(TranslationKeyType.Description);
        }
    }

    public void Dispose()
    {
        // Removes the same method group that the constructor registered.
        _translationProvider.StopExecutingOnLanguageChanged(UpdateTranslatedText);
    }
}
