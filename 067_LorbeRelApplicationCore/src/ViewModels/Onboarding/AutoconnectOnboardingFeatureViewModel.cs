/*
 * Tracks the user's auto-connect choices for Wi-Fi, Ethernet and mobile networks plus an "all"
 * flag, and builds a summary text from them. Choices arrive through AutoConnectTypeChanged, which
 * flips one flag or all of them, keeps the "all" flag in step with the three network flags, and
 * then rebuilds AutoConnectText. When ExpressOnboardingCompleted is handled, the current flags are
 * copied into the injected feature's Items as AutoConnectType values, with Off standing for no
 * network selected.
 */
using AutoConnectOnboardingFeature = LorbeRel.Application.UIServices.OnboardingSetup.Features.AutoConnectOnboardingFeature;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.OnboardingSetup;
using LorbeRel.Application.Core.Services.OnboardingSetup.Features;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace LorbeRel.Application.Core.ViewModels.Onboarding;

public class AutoconnectOnboardingFeatureViewModel : 
  Screen,
  IHandle<ExpressOnboardingCompleted>
{
  private bool _autoConnectAll;
  private bool _autoConnectEthernet;
  private bool _autoConnectMobile;
  private bool _autoConnectWifi;
  /// <summary>
  /// SetAutoConnectSelectedValues writes the final selection into this feature's Items, where other
  /// onboarding code reads it.
  /// </summary>
  public AutoConnectOnboardingFeature AutoConnect;

  /// <summary>
  /// This is a plain auto-property, so each branch of SetAutoConnectText raises the change
  /// notification itself.
  /// </summary>
  public string AutoConnectText { get; set; }

  public bool AutoConnectAll
  {
    get => this._autoConnectAll;
    set => this.Set<bool>(ref this._autoConnectAll, value, "AutoConnectAll");
  }

  public bool AutoConnectOnWifi
  {
    get => this._autoConnectWifi;
    set => this.Set<bool>(ref this._autoConnectWifi, value, "AutoConnectOnWifi");
  }

  public bool AutoConnectOnEthernet
  {
    get => this._autoConnectEthernet;
    set
    {
      this.Set<bool>(ref this._autoConnectEthernet, value, "AutoConnectOnEthernet");
    }
  }

  public bool AutoConnectOnMobileNetworks
  {
    get => this._autoConnectMobile;
    set
    {
      this.Set<bool>(ref this._autoConnectMobile, value, "AutoConnectOnMobileNetworks");
    }
  }

  public AutoconnectOnboardingFeatureViewModel(
    AutoConnectOnboardingFeature autoConnectOnboardingFeature)
  {
    this.AutoConnect = autoConnectOnboardingFeature;
    // All flags start false, so the starting text matches the "turned off" case of
    // SetAutoConnectText.
    this.AutoConnectText = TranslationKeys.AutoconnectTurnedOff.GetValue();
  }

  public Task HandleAsync(ExpressOnboardingCompleted message, CancellationToken cancellationToken)
  {
    return this.SetAutoConnectSelectedValues();
  }

  private void SetAutoConnectText()
  {
    // The text is reset first so AddStringForAutoConnect starts a fresh list instead of adding to
    // the previous summary.
    this.AutoConnectText = string.Empty;
    if (this.AutoConnectAll)
    {
      this.AutoConnectText = TranslationKeys.AutoconnectToAll.GetValue();
      this.NotifyOfPropertyChange("AutoConnectText");
    }
    else if (!this.AutoConnectOnEthernet && !this.AutoConnectOnWifi && !this.AutoConnectOnMobileNetworks)
    {
      this.AutoConnectAll = false;
      this.AutoConnectText = TranslationKeys.AutoconnectTurnedOff.GetValue();
      this.NotifyOfPropertyChange("AutoConnectText");
    }
    else
    {
      // Labels are added in the fixed order Wi-Fi, Ethernet, cellular. With Wi-Fi and mobile on,
      // the text becomes "<Wi-Fi label>, <cellular label>".
      if (this.AutoConnectOnWifi)
        this.AutoConnectText = this.AddStringForAutoConnect(this.AutoConnectText, TranslationKeys.NetworkTypeWifi.GetValue());
      if (this.AutoConnectOnEthernet)
        this.AutoConnectText = this.AddStringForAutoConnect(this.AutoConnectText, TranslationKeys.NetworkTypeEthernet.GetValue());
      if (this.AutoConnectOnMobileNetworks)
        this.AutoConnectText = this.AddStringForAutoConnect(this.AutoConnectText, TranslationKeys.NetworkTypeCellular.GetValue());
      this.NotifyOfPropertyChange("AutoConnectText");
    }
  }

  public void AutoConnectTypeChanged(AutoConnectType autoConnectType)
  {
    switch (autoConnectType)
    {
      case AutoConnectType.Wifi:
        // Each network case passes the opposite of that network's current flag, so one call
        // toggles that one network.
        this.ChangeListByValue(autoConnectType, !this.AutoConnectOnWifi);
        break;
      case AutoConnectType.Ethernet:
        this.ChangeListByValue(autoConnectType, !this.AutoConnectOnEthernet);
        break;
      case AutoConnectType.Mobile:
        this.ChangeListByValue(autoConnectType, !this.AutoConnectOnMobileNetworks);
        break;
      case AutoConnectType.Off:
        // Off toggles every flag together; it does not only clear them.
        this.AutoConnectTypeChangeAll();
        break;
    }
    this.SetAutoConnectText();
  }

  private void AutoConnectTypeChangeAll()
  {
    // Example: with AutoConnectAll false, all four flags become true, and a second call sets all
    // four back to false.
    this.AutoConnectAll = !this.AutoConnectAll;
    this.AutoConnectOnEthernet = this.AutoConnectAll;
    this.AutoConnectOnWifi = this.AutoConnectAll;
    this.AutoConnectOnMobileNetworks = this.AutoConnectAll;
  }

  private void ChangeListByValue(AutoConnectType autoConnectType, bool newValue)
  {
    // Turning any single network off also clears the "all" flag.
    if (!newValue)
      this.AutoConnectAll = false;
    switch (autoConnectType)
    {
      case AutoConnectType.Wifi:
        this.AutoConnectOnWifi = newValue;
        break;
      case AutoConnectType.Ethernet:
        this.AutoConnectOnEthernet = newValue;
        break;
      case AutoConnectType.Mobile:
        this.AutoConnectOnMobileNetworks = newValue;
        break;
    }
    // AutoConnectAll becomes true only when all three networks are on. For example, with Wi-Fi and
    // Ethernet on, toggling mobile on sets it.
    if (!this.AutoConnectOnEthernet || !this.AutoConnectOnWifi || !this.AutoConnectOnMobileNetworks)
      return;
    this.AutoConnectAll = true;
  }

  private string AddStringForAutoConnect(string oldText, string addString)
  {
    // The ", " separator is added only when text already exists, so the first label stands alone.
    return !string.IsNullOrEmpty(oldText) ? oldText + ", " + addString : addString;
  }

  /// <summary>
  /// This appends to Items without clearing it. Off is added only when no network flag is set, so
  /// one call adds either network types or Off.
  /// </summary>
  private Task SetAutoConnectSelectedValues()
  {
    if (this.AutoConnectOnEthernet)
      this.AutoConnect.Items.Add(AutoConnectType.Ethernet);
    if (this.AutoConnectOnWifi)
      this.AutoConnect.Items.Add(AutoConnectType.Wifi);
    if (this.AutoConnectOnMobileNetworks)
      this.AutoConnect.Items.Add(AutoConnectType.Mobile);
    if (!this.AutoConnectOnEthernet && !this.AutoConnectOnWifi && !this.AutoConnectOnMobileNetworks)
      this.AutoConnect.Items.Add(AutoConnectType.Off);
    return Task.CompletedTask;
  }
}
