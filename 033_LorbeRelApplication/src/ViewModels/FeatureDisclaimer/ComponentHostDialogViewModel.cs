/*
 * Runs a stepper dialog over the enabled feature disclaimers. Each activation rebuilds the list
 * from a fresh service scope sorted by Order. The dialog closes at once if the list is empty and
 * otherwise shows the first item. Next and Skip fire the current item's primary or secondary
 * click, then advance and show the next item, closing when the list runs out. The _closeFromButton
 * flag is set once showing starts and cleared before a normal end, so only an early close sends
 * close clicks to the remaining items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.FeatureDisclaimer;

public class ComponentHostDialogViewModel : Screen, IDisposable
{
    private bool _isVisibleStepper;
    /// <summary>
    /// True while the dialog is open mid-way; when set, deactivation sends a close click to the
    /// current and later items.
    /// </summary>
    private bool _closeFromButton;
    /// <summary>
    /// Index into StepItems that matches CurrentStepItem; reset to 0 on each activation.
    /// </summary>
    private int _currentStepItemIndex;
    private readonly ILogger<ComponentHostDialogViewModel> _logger;
    private readonly IAppServiceProvider _appServiceProvider;
    private readonly ITranslationProvider _translationProvider;
    private IFeatureDisclaimer _currentStepItem;
    public ObservableCollection<IFeatureDisclaimer> StepItems { get; } = new();

    public IFeatureDisclaimer CurrentStepItem
    {
        get => _currentStepItem;
        set
        {
            if (Equals(_currentStepItem, value))
            {
                return;
            }

            _currentStepItem = value;
            NotifyOfPropertyChange(nameof(CurrentStepItem));
        }
    }

    public bool IsVisibleStepper
    {
        get => _isVisibleStepper;
        set
        {
            if (_isVisibleStepper == value)
            {
                return;
            }

            Set(ref _isVisibleStepper, value);
            NotifyOfPropertyChange(nameof(IsVisibleStepper));
        }
    }

    public IAsyncRelayCommand NextCommand { get; }

    public IAsyncRelayCommand SkipCommand { get; }

    public ComponentHostDialogViewModel(
        ICommandFactory commandFactory,
        ILogger<ComponentHostDialogViewModel> logger,
        IAppServiceProvider appServiceProvider,
        ITranslationProvider translationProvider)
    {
        _logger = logger;
        _appServiceProvider = appServiceProvider;
        _translationProvider = translationProvider;

        NextCommand = commandFactory.Create(nameof(NextCommand), OnNext);
        SkipCommand = commandFactory.Create(nameof(SkipCommand), OnSkip);
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
    }

    /// <summary>
    /// The primary click is started but not awaited (see ExecutePrimaryButtonClick), so the next
    /// step is shown without waiting for it to finish.
    /// </summary>
    public async Task OnNext(CancellationToken cancellationToken)
    {
        await ExecutePrimaryButtonClick(cancellationToken);
        await MoveToNextStepperStepItem(cancellationToken);
    }

    public async Task OnSkip(CancellationToken cancellationToken)
    {
        await ExecuteSecondaryButtonClick(cancellationToken);
        await MoveToNextStepperStepItem(cancellationToken);
    }

    /// <summary>
    /// When there is no next item the flag is cleared first, so the close that follows does not
    /// also send close clicks.
    /// </summary>
    private async Task MoveToNextStepperStepItem(CancellationToken cancellationToken)
    {
        if (!SetNextStepperStepItem())
        {
            _closeFromButton = false;
            await TryCloseAsync();
        }
        else
        {
            await ExecuteShowFeature(cancellationToken);
        }
    }

    /// <summary>
    /// Advances by one and reports whether it did. With 3 items, index 0 moves to 1, then 1 to 2.
    /// At index 2 the test 2 &lt; 2 fails, so it returns false and the dialog closes. It also
    /// returns false when nothing is current or the list is empty.
    /// </summary>
    private bool SetNextStepperStepItem()
    {
        if (CurrentStepItem is null || StepItems.Count == 0)
        {
            return false;
        }

        if (_currentStepItemIndex < StepItems.Count - 1)
        {
            CurrentStepItem = StepItems[++_currentStepItemIndex];
            return true;
        }

        return false;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (_closeFromButton)
        {
            await ExecuteCloseButtonClick(cancellationToken);
        }

        await base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Reset before loading, so a reopened dialog starts at the first item and a close during
        // loading sends no close clicks.
        _closeFromButton = false;
        _currentStepItemIndex = 0;
        StepItems.Clear();

        await SetStepperItems();
        if (!StepItems.Any())
        {
            // Closing here returns before base.OnActivateAsync runs and while the flag is still
            // false, so no close clicks are sent.
            await TryCloseAsync();
            return;
        }
        
        IsVisibleStepper = StepItems.Count > 1;
        CurrentStepItem = StepItems.FirstOrDefault();
        _closeFromButton = true;
        await ExecuteShowFeature(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Keeps only items whose IsFeatureEnabled is true, sorted by Order. Any exception is logged
    /// and swallowed, which leaves whatever was added before it, possibly an empty list.
    /// </summary>
    private async Task SetStepperItems()
    {
        try
        {
            using var scope = _appServiceProvider.CreateScope();
            foreach (var disclaimer in scope.GetServices<IFeatureDisclaimer>().OrderBy(x => x.Order))
            {
                if (disclaimer.IsFeatureEnabled())
                {
                    StepItems.Add(disclaimer);
                }
            }

            var lastDisclaimer = StepItems.LastOrDefault();
            // Walkthrough disclaimers keep their skip button even when they are last.
            if (lastDisclaimer is not null and not IWalkthroughFeatureDisclaimer)
            {
                // Hide skip button from last feature disclaimer (One page show) 
                lastDisclaimer.SecondaryButton.IsVisible = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to load feature disclaimer");
        }
    }

    /// <summary>
    /// The returned task goes to SafeIgnore with the logger instead of being awaited. The catch
    /// therefore only sees exceptions thrown synchronously by the call, and the method always
    /// returns a completed task. The secondary, close and show helpers follow the same pattern.
    /// </summary>
    private Task ExecutePrimaryButtonClick(CancellationToken cancellationToken)
    {
        try
        {
            CurrentStepItem?.PrimaryButtonClick(cancellationToken).SafeIgnore(_logger);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to navigate to next feature disclaimer");
        }
        return Task.CompletedTask;
    }

    private Task ExecuteSecondaryButtonClick(CancellationToken cancellationToken)
    {
        try
        {
            CurrentStepItem?.SecondaryButtonClick(cancellationToken).SafeIgnore(_logger);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to skip feature disclaimer");
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Skip keeps the current item. At index 1 of 3 items, items 1 and 2 both get a close click,
    /// while item 0, already passed, does not.
    /// </summary>
    private Task ExecuteCloseButtonClick(CancellationToken cancellationToken)
    {
        try
        {
            StepItems
                .Skip(_currentStepItemIndex)
                .ForEach(x => x.CloseButtonClick(cancellationToken).SafeIgnore(_logger));
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to close new feature disclaimer");
        }
        return Task.CompletedTask;
    }

    private Task ExecuteShowFeature(CancellationToken cancellationToken)
    {
        try
        {
            if (CurrentStepItem is not null)
            {
                _logger.LogInformation("Showing feature disclaimer popup for {ViewModelName}",
                    CurrentStepItem.GetType().Name);

                CurrentStepItem.ShowFeature(cancellationToken).SafeIgnore(_logger);
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to show feature disclaimer");
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Re-raising CurrentStepItem makes bindings re-read the item after a language change.
    /// </summary>
    private void OnLanguageChanged(object sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(CurrentStepItem));
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
        GC.SuppressFinalize(this);
    }
}
