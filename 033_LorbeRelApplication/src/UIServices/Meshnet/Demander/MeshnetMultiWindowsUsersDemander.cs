/*
 * Raises a demand when Meshnet multi-OS-user prevention applies. A query returns
 * TriggeringWindowsMultiUserAlert only if the shared feature flag is on, the app setting is on,
 * and multiple OS users are active, checked in that order. Agreeing turns the Meshnet multi-user
 * setting off, and disagreeing disables Meshnet.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Meshnet.Demander;

namespace LorbeRel.Application.UIServices.Meshnet.Demander;

public class MeshnetMultiWindowsUsersDemander(
	IAppSettingsManager appSettingsManager,
	IMeshnetService service,
	ISharedFeatureConfig sharedFeatureConfig,
	IMeshnetSettingsManager settingsManager,
	ILogger<MeshnetMultiWindowsUsersDemander> logger)
	: IMeshnetStartDemander
{
	private readonly IAppSettingsManager _appSettingsManager = appSettingsManager;
	private readonly IMeshnetService _service = service;
	private readonly ISharedFeatureConfig _sharedFeatureConfig = sharedFeatureConfig;
	private readonly IMeshnetSettingsManager _settingsManager = settingsManager;
	private readonly ILogger<MeshnetMultiWindowsUsersDemander> _logger = logger;

	/// <summary>
	/// Higher than the post-quantum demander's 2, so the resolver asks about this one later.
	/// </summary>
	public int Priority => 3;

	public async Task<MeshnetDemandType> QueryDemandApplies()
	{
		if (!await _sharedFeatureConfig.MeshnetMultiUserPreventionEnabled())
		{
			_logger.LogInformation("Meshnet multi windows users feature is disabled");
			return MeshnetDemandType.NoDemand;
		}

		// The feature check is awaited, but the app setting is read synchronously from a settings
		// snapshot.
		if (!_appSettingsManager.Get().IsMeshnetWindowsMultiUserTurnOffEnabled)
		{
			_logger.LogInformation("Meshnet multi windows users setting is turned off");
			return MeshnetDemandType.NoDemand;
		}

		if (await _settingsManager.IsMultiOsUsersActive())
		{
			_logger.LogInformation("Meshnet multi windows triggering popup");
			return MeshnetDemandType.TriggeringWindowsMultiUserAlert;
		}

		return MeshnetDemandType.NoDemand;
	}

	public async Task<MeshnetDemandType> AgreeWithDemand()
	{
		// The demand is queried again, so the setting is changed only if the alert still applies
		// when the user agrees.
		var demand = await QueryDemandApplies();
		if (demand == MeshnetDemandType.TriggeringWindowsMultiUserAlert)
		{
			_settingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(false);
		}

		// Always NoDemand, which lets the resolver's retry loop count this demander as resolved.
		return MeshnetDemandType.NoDemand;
	}

	public Task DisagreeWithDemand()
	{
		// Turns Meshnet off right away and returns a completed task, since the service call is not
		// awaited.
		_service.DisableMesh("User chose to not allow turn on meshnet with multi windows users");
		return Task.CompletedTask;
	}
}
