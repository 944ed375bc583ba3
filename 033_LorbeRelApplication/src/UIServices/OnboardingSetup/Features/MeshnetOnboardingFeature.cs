/*
 * Onboarding option that turns Meshnet on when onboarding is saved. It starts checked with weight
 * 1. Toggling IsChecked publishes a user-journey event, and Save acts only if the option is still
 * checked and the feature config includes Meshnet in onboarding.
 */
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;
using BrareVan.Communication.InProcess;
using System.Threading.Tasks;
using LorbeRel.Core.Autofac;
using System.Threading;
using Caliburn.Micro;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterService(global::LorbeRel.Core.Autofac.Lifetime.Singleton, AutoActivate = true)]
public class MeshnetOnboardingFeature : PropertyChangedBase, IOnboardingFeature
{
	private readonly IAppSettingsManager _appSettingsManager;
	private readonly IEventFacade _eventFacade;
	private readonly IMeshnetStateController _meshnetStateController;
	private readonly IMeshnetFeatureConfig _meshnetFeatureConfig;
	private bool _isChecked;

	public MeshnetOnboardingFeature(IAppSettingsManager appSettingsManager,
		IMeshnetStateController meshnetStateController,
		IEventFacade eventFacade,
		IMeshnetFeatureConfig meshnetFeatureConfig)
	{
		_appSettingsManager = appSettingsManager;
		_eventFacade = eventFacade;
		_meshnetStateController = meshnetStateController;
		_meshnetFeatureConfig = meshnetFeatureConfig;
		Weight = 1;
		_isChecked = true;
	}

	public int Weight { get; }

	public bool AllowsAnimation => _isChecked;

	public async Task Save()
	{
		// The enabled setting is saved before Synchronize runs, so the state controller sees
		// IsMeshnetEnabled already true. The settings event is published without being awaited.
		if (IsChecked && await _meshnetFeatureConfig.IsMeshnetInOnboarding(CancellationToken.None))
		{
			_appSettingsManager.Save(s => s.IsMeshnetEnabled = true);
			_eventFacade.PublishAsync(new IsMeshnetEnabledSettingSave()).SafeIgnore();
			await _meshnetStateController.Synchronize();
		}
	}

	public bool IsChecked
	{
		get => _isChecked;
		set
		{
			// The guard stops a repeated value from publishing a second toggle event.
			if (_isChecked == value)
			{
				return;
			}

			Set(ref _isChecked, value);
			FireUserJourneyEvent(value);
			NotifyOfPropertyChange();
		}
	}

	private void FireUserJourneyEvent(bool value)
	{
		if (value)
		{
			_eventFacade.PublishAsync(new OnboardingMeshnetOnAppLaunchToggledOn()).SafeIgnore();
		}
		else
		{
			_eventFacade.PublishAsync(new OnboardingMeshnetOnAppLaunchToggledOff()).SafeIgnore();
		}
	}

	/// <summary>
	/// Always true, so this option can never be disabled.
	/// </summary>
	public bool IsEnabled => true;
}
