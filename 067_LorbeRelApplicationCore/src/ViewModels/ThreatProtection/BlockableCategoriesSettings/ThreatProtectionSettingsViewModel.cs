/*
 * Shows the blockable threat protection categories as a bindable list and writes each toggle back
 * through the categories manager. On activation, after every write, and whenever a change is
 * refused, the whole list is reloaded from the manager, so what is shown is what the manager
 * reports. A change to a category in the Mtd area first needs the demand resolver to confirm that
 * the user accepted all demands. Each load also compares the count against the enum and reports a
 * shortfall to analytics.
 */
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings;
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.BlockableCategoriesSettings;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using LorbeRel.Core.Models.ThreatProtection;

using Extensions;

using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;

using LorbeRel.Resources;

using Services.Localization;

using LorbeRel.Shared;

using Melranex.UI.Controls.Controls.Navigation;

public class ThreatProtectionSettingsViewModel : Screen, IBreadcrumb
{
    private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Milliseconds ChangeStatus waits after writing a change and before reloading the list.
    /// </summary>
    private const int AnimationLength = 150;

    private ObservableCollection<ThreatCategory> _threatCategories = new();

    public string Title
    {
        get => TranslationKeys.MtdHeader.GetValue();
        // Assignments are ignored; Title is always read from the translation key.
        set { }
    }

    public IBreadcrumb ParentCrumb { get; set; }

    public ObservableCollection<ThreatCategory> ThreatCategories
    {
        get => _threatCategories;
        set => Set(ref _threatCategories, value);
    }

    public DNSFilteringToggleViewModel DNSFilteringToggle { get; }

    public ThreatProtectionSettingsViewModel(IThreatProtectionCategoriesManager threatProtectionCategoriesManager, IThreatProtectionAnalytics analytics, IThreatProtectionDemandResolver threatProtectionDemandResolver, DNSFilteringToggleViewModel dnsFilteringToggle, ITranslationProvider translationProvider)
    {
        _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
        _analytics = analytics;
        _threatProtectionDemandResolver = threatProtectionDemandResolver;
        _translationProvider = translationProvider;
        DNSFilteringToggle = dnsFilteringToggle;
        // Ties the toggle's activation and closing to this screen's own lifecycle.
        DNSFilteringToggle.ConductWith(this);

        // Raising the change makes bindings read the getter again, which looks up the header in
        // the new language.
        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Title));
        });
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The list is filled before base activation runs.
        await SetupAllowedCategoriesAsync();
        await base.OnActivateAsync(cancellationToken);
    }

    public void Close()
    {
        TryCloseAsync();
    }

    public async Task SetupAllowedCategoriesAsync()
    {
        var categories = await _threatProtectionCategoriesManager.GetThreatCategoriesAsync();
        // A null result keeps the current list; an empty but non-null result logs a count mismatch
        // and clears the list.
        if (categories != null)
        {
            SetAnalyticsContext(categories);
            // Cleared and refilled in place, so bindings keep the same collection instance.
            ThreatCategories.Clear();
            ThreatCategories.AddRange(categories);
        }
    }

    /// <summary>
    /// category.Enabled is passed as the new allowed value; a null category only reloads the list.
    /// </summary>
    public async Task ChangeStatus(ThreatCategory category)
    {
        if (category is null)
        {
            await SetupAllowedCategoriesAsync();
            return;
        }

        if (category.CategoryArea ==  BlockableCategoryArea.Mtd)
        {
            bool accepted = await _threatProtectionDemandResolver.UserAcceptedAllDemands();
            if (!accepted)
            {
                // Reloading when demands are refused puts the toggle back to the stored state.
                await SetupAllowedCategoriesAsync();
                return;
            }
        }

        await _threatProtectionCategoriesManager.SetAllowedCategory(category.Id, category.Enabled);

        await Task.Delay(AnimationLength);
        // The reload shows the state the manager reports after the write.
        await SetupAllowedCategoriesAsync();
    }

    private void SetAnalyticsContext(IEnumerable<ThreatCategory> categories)
    {
        // Counts the enum members other than Undefined and Test. With 8 members in total the
        // expected count is 6, and 5 returned categories log "only 5 of 6".
        int totalCategoriesCount = Enum.GetValues(typeof(BlockableCategory)).Cast<BlockableCategory>().Count(x => x is not BlockableCategory.Undefined and not BlockableCategory.Test);
        if (totalCategoriesCount != categories.Count())
        {
            _analytics.LogError(
                1001,
                $"Threat Protection Settings showed only {categories.Count()} of {totalCategoriesCount} categories.");
        }

        // Runs on every load with a non-null list, whether or not the counts matched.
        _threatProtectionCategoriesManager.SetAnalyticsContext();
    }
}
