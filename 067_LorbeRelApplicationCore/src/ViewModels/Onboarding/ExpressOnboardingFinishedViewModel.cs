/*
 * Closes express onboarding. When ExpressOnboardingCompleted arrives, it keeps the collected
 * features and chooses the buttons from them; the save actions close the screen and then hand
 * those features to the onboarding manager. If neither auto-connect nor quick connect is enabled,
 * the close button is shown and the primary action connects as well as saves. Otherwise the
 * primary action only saves.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.OnboardingSetup;
using LorbeRel.Application.Core.Services.OnboardingSetup.Features;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace LorbeRel.Application.Core.ViewModels.Onboarding;

public class ExpressOnboardingFinishedViewModel : 
  Screen,
  IHandle<ExpressOnboardingCompleted>,
  IHandle<ThemeChangedMessage>
{
  private AppTheme _currentTheme;
  private IEnumerable<IOnboardingFeature> _features;
  private readonly IOnboardingManager _onboardingManager;

  public bool IsCloseButtonVisible { get; set; }

  public string PrimaryButtonText { get; set; }

  public string PrimaryButtonAction { get; set; }

  public AppTheme CurrentTheme
  {
    get => this._currentTheme;
    set => ((PropertyChangedBase) this).Set<AppTheme>(ref this._currentTheme, value, "CurrentTheme");
  }

  public ExpressOnboardingFinishedViewModel(IOnboardingManager onboardingManager)
  {
    this._onboardingManager = onboardingManager;
  }

  private bool IsAutoConnectOrQuickConnectEnabled()
  {
    // First throws if the features have no quick-connect or no auto-connect feature, so both must
    // be present. HandleAsync must also set _features before this runs.
    QuickConnectOnboardingFeature element = Enumerable.First<QuickConnectOnboardingFeature>(Enumerable.OfType<QuickConnectOnboardingFeature>((IEnumerable<IOnboardingFeature>) this._features));
    AutoConnectOnboardingFeature feature = Enumerable.First<AutoConnectOnboardingFeature>(Enumerable.OfType<AutoConnectOnboardingFeature>((IEnumerable<IOnboardingFeature>) this._features));
    return this.IsAutoconnectEnabled(feature) || element.IsChecked;
  }

  private bool IsAutoconnectEnabled(AutoConnectOnboardingFeature feature)
  {
    // Auto-connect counts as enabled unless Items holds Off, which the auto-connect view model
    // adds when no network type is chosen.
    return !feature.Items.Contains(AutoConnectType.Off);
  }

  public async Task SaveAndConnect()
  {
    // The screen closes before the manager connects and saves.
    await ((Screen) this).TryCloseAsync(new bool?());
    await this._onboardingManager.ConnectAndSaveSettings(this._features);
  }

  /// <summary>
  /// Save and Close use the same close-then-save path.
  /// </summary>
  public async Task Save() => await this.CloseAndSave();

  public async Task Close() => await this.CloseAndSave();

  private async Task CloseAndSave()
  {
    await ((Screen) this).TryCloseAsync(new bool?());
    await this._onboardingManager.SaveSettings(this._features);
  }

  public Task HandleAsync(ThemeChangedMessage message, CancellationToken cancellationToken)
  {
    this.CurrentTheme = message.Theme;
    return Task.CompletedTask;
  }

  public Task HandleAsync(ExpressOnboardingCompleted message, CancellationToken cancellationToken)
  {
    this._features = message.Features;
    this.IsCloseButtonVisible = !this.IsAutoConnectOrQuickConnectEnabled();
    this.PrimaryButtonText = this.IsCloseButtonVisible ? Translations.QuickConnectAndGoText : Translations.LetsGoText;
    // The action is stored as the name of the method to run, either SaveAndConnect or Save.
    this.PrimaryButtonAction = this.IsCloseButtonVisible ? "SaveAndConnect" : "Save";
    return Task.CompletedTask;
  }
}
