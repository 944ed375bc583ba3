/*
 * Keeps the user's post-quantum cryptography choice and the value pushed to the service settings
 * in step. The user's choice is stored as given. The service only receives that choice ANDed with
 * the feature flag, which is read from the options monitor at call time.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Application.UIServices.Settings;

public class ConnectionSettingsManager : IConnectionSettingsManager
{
    private IConnectionConfigFacade connectionFlowConfigStore;
    private IServiceSettingsManager settingsManager;
    private IOptionsMonitor<ConnectionFeatureConfig > featureConfig;
    private IEventFacade eventFacade;

    public ConnectionSettingsManager(IConnectionConfigFacade connectionFlowConfigStore, IServiceSettingsManager settingsManager, IOptionsMonitor<ConnectionFeatureConfig > featureConfig, IEventFacade eventFacade)
    {
        this.connectionFlowConfigStore = connectionFlowConfigStore;
        this.settingsManager = settingsManager;
        this.featureConfig = featureConfig;
        this.eventFacade = eventFacade;
    }

    public async Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled)
    {
        // The raw choice is stored even when the feature flag is off, because only the service
        // value is gated. A later TriggerPostQuantumFcCheck can then apply the stored choice once
        // the flag is on.
        await this.connectionFlowConfigStore.SetPostQuantumCryptographyEnabled(postQuantumCryptographyEnabled);
        await this.eventFacade.Publish(new PostQuantumCryptographyChanged());
        await this.settingsManager.SetPostQuantumCryptographyEnabled(
            this.featureConfig.CurrentValue.PostQuantumCryptographyEnabled &&
            postQuantumCryptographyEnabled);
    }

    public async Task TriggerPostQuantumFcCheck()
    {
        // Recomputes the service value from the current flag and the stored choice. For example,
        // flag true and stored true sends true, while flag false sends false. The &&
        // short-circuits, so the store is not read when the flag is off.
        var setting = this.featureConfig.CurrentValue.PostQuantumCryptographyEnabled && await connectionFlowConfigStore.GetPostQuantumCryptographyEnabled();
        await this.settingsManager.SetPostQuantumCryptographyEnabled(setting);
    }
}
