/*
 * Deletes one user's feature configuration folder on request and reports whether it was removed.
 * The path is built from the folder the caller passes in. False comes back both when the folder
 * does not exist and when deletion throws, so a caller cannot tell those two cases apart.
 */
using System.IO;
using System_Path = System.IO.Path;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.SelfHealing;

namespace LorbeRel.Service.SelfHealing
{
    /// <summary>
    /// Provides self-healing operations for the LorbeRel service.
    /// </summary>
    public sealed class SelfHealingGrpc : ISelfHealingGrpc, IGrpcService<ISelfHealingGrpc>
    {
        /// <summary>
        /// Clears the feature configuration files for a specific user.
        /// </summary>
        /// <param name="userAppDataFolder">The base application data folder (e.g., C:\Users\{UserName}\AppData\Local).</param>
        /// <returns>A task that returns true if feature configs were cleared, false otherwise.</returns>
        public async Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder)
        {
            // For example, "C:\Users\A\AppData\Local" becomes
            // "C:\Users\A\AppData\Local\LorbeRel\FeatureConfigs"; a null argument makes
            // Path.Combine throw, and that exception is raised outside the try and reaches the
            // caller.
            var featureConfigsPath = System_Path.Combine(userAppDataFolder, "LorbeRel", "FeatureConfigs");

            if (Directory.Exists(featureConfigsPath))
            {
                try
                {
                    // Recursive deletion removes the files inside as well; without it a non-empty
                    // folder would throw and the method would return false.
                    Directory.Delete(featureConfigsPath, recursive: true);
                    return await Task.FromResult(true);
                }
                catch
                {
                    // Any failure, such as a locked file or denied access, is swallowed and
                    // reported only as false.
                    return await Task.FromResult(false);
                }
            }

            return await Task.FromResult(false);
        }
    }
}
