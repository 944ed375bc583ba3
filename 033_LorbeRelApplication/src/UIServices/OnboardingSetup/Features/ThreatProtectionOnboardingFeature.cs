/*
 * Onboarding option that starts all Threat Protection features when onboarding is saved. It starts
 * checked and enabled with weight 2. Save calls Start only while the option is checked. Start asks
 * the Firefox demander first and publishes ThreatProtectionSavingFailed on any failure instead of
 * rethrowing.
 */
using LorbeRel.Core.Autofac;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Onboarding;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding;
using System.Threading.Tasks;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using System;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterService(global::LorbeRel.Core.Autofac.Lifetime.Singleton, AutoActivate = true)]
public class ThreatProtectionOnboardingFeature : PropertyChangedBase, IOnboardingFeature
{
	private readonly ILogger _log;
	private readonly IThreatProtectionManager _threatProtectionManager;
	private readonly IEventFacade _eventFacade;
	private readonly IThreatProtectionFirefoxDemander _demander;
	private bool _isChecked;
	private bool _isEnabled;

	public ThreatProtectionOnboardingFeature(IThreatProtectionManager threatProtectionManager,
		IEventFacade eventFacade,
		IThreatProtectionFirefoxDemander demander,
		ILogger<ThreatProtectionOnboardingFeature> log)
	{
		_threatProtectionManager = threatProtectionManager;
		_eventFacade = eventFacade;
		_demander = demander;
		_log = log;
		Weight = 2;
		IsEnabled = _isChecked = true;
	}

	public int Weight { get; }

	/// <summary>
	/// Animation is allowed when the option is checked or disabled. For example, unchecked and
	/// enabled gives false.
	/// </summary>
	public bool AllowsAnimation => _isChecked || !_isEnabled;

	public bool IsChecked
	{
		get => _isChecked;
		set
		{
			if (_isChecked == value)
			{
				return;
			}

			Set(ref _isChecked, value);
			FireUserJourneyEvent(value);
			// AllowsAnimation is derived from this field, so its change is raised as well.
			NotifyOfPropertyChange(nameof(AllowsAnimation));
			NotifyOfPropertyChange();
		}
	}

	private void FireUserJourneyEvent(bool value)
	{
		if (value)
		{
			_eventFacade.Publish(new OnboardingThreatProtectionToggledOn()).SafeIgnore();
		}
		else
		{
			_eventFacade.Publish(new OnboardingThreatProtectionToggledOff()).SafeIgnore();
		}	
	}	

	public bool IsEnabled
	{
		get => _isEnabled;
		set
		{
			if (_isEnabled == value)
			{
				return;
			}
			
			Set(ref _isEnabled, value); 
			NotifyOfPropertyChange(nameof(AllowsAnimation));
			NotifyOfPropertyChange();
		}
	}

	public async Task Save()
	{
		if (IsChecked)
		{
			await Start();
		}
	}

	private async Task Start()
	{
		try
		{
			// The flag is true when the demander returns Ignore, and it is also passed into
			// StartAllFeatures.
			var isFirefoxOpened =
				await _demander.QueryDemandApplies() == DemandType.Ignore;
			// The failure event goes out when the start returns false, and also whenever the flag
			// is true, even after a successful start.
			if (!await _threatProtectionManager.StartAllFeatures(
				    false,
				    ThreatProtectionFeatureCallerOrigin.StartAllFromOnboarding,
				    isFirefoxOpened) ||
			    isFirefoxOpened)
			{
				await _eventFacade.Publish(new ThreatProtectionSavingFailed());
			}
		}
		catch (Exception e)
		{
			// Exceptions from the demander or the start are logged and turned into the same
			// failure event rather than rethrown.
			_log.LogError(e, "Failed to start Threat Protection from onboarding");
			await _eventFacade.Publish(new ThreatProtectionSavingFailed());
		}
	}
}
