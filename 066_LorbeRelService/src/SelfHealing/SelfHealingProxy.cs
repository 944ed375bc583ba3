/*
 * Deletes a user's stored feature configs on request, over a single-instance WCF endpoint that
 * handles one call at a time. The path joins the given app data folder, a LorbeRel subfolder and
 * the configs directory name. The result is true only when that directory existed and was removed
 * together with all its contents.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.ServiceProxy.SelfHealing;
using LorbeRel.Service.Application;
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Service.SelfHealing
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class SelfHealingProxy :
        ServiceErrorHandler,
        ISelfHealingProxy
    {
        public SelfHealingProxy(ICrashReporting crashReporting) : base(crashReporting)
        {
        }

        public Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder)
        {
            var featureConfigsPath = Path.Combine(userAppDataFolder, "LorbeRel", FeatureConfigConsts.ConfigsDirectory);
            if (Directory.Exists(featureConfigsPath))
            {
                try
                {
                    Directory.Delete(featureConfigsPath, true);
                    return Task.FromResult(true);
                }
                catch (Exception _)
                {
                    return Task.FromResult(false);
                }
            }
            else
            {
                return Task.FromResult(false);
            }
        }
    }
}
