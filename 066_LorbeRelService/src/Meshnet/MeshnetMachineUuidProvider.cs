/*
 * Supplies a machine id for meshnet, preferring whatever id is already stored and producing one
 * only when the stored value is missing or fails validation. Production falls through a chain of
 * sources and saves the first valid id over the stored one. Validation rejects blank values and
 * any character above code 127.
 */
using DeviceId;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using Liberation.OS;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet
{
    public class MeshnetMachineUuidProvider : IMeshnetMachineUuidProvider
    {
        private readonly ICrashReporting _crashReporting;
        private readonly ILorbeRelServiceFeatureConfig _featureConfig;
        private readonly ILogger _log;
        private readonly IMeshnetUuidStorage _uuidStorage;

        public MeshnetMachineUuidProvider(
            IMeshnetUuidStorage uuidStorage,
            ILorbeRelServiceFeatureConfig featureConfig,
            ICrashReporting crashReporting,
            ILogger<MeshnetMachineUuidProvider> log)
        {
            _uuidStorage = uuidStorage;
            _featureConfig = featureConfig;
            _crashReporting = crashReporting;
            _log = log;
        }

        public async Task<string> GetMachineUuid(MeshnetMachineUuidVersion version)
        {
            var savedDeviceId = _uuidStorage.GetMachineUuid();
            // A valid stored id is returned whatever version is asked for, so the version only
            // matters when an id has to be produced.
            if (IsDeviceIDValid(savedDeviceId))
            {
                return await Task.FromResult(savedDeviceId!);
            }

            return await GenerateAndSaveMachineUuid(version);
        }

        /// <summary>
        /// Makes the id for the version anew and saves it over the stored one.
        /// </summary>
        public void SaveMachineUuid(MeshnetMachineUuidVersion version)
        {
            // Blocks the calling thread until the async chain, including the feature-flag check,
            // finishes.
            GenerateAndSaveMachineUuid(version).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The stored id, or empty when none is stored.
        /// </summary>
        public Task<string> GetSavedUniqueMachineIdentifier()
        {
            var savedDeviceId = _uuidStorage.GetMachineUuid();
            return Task.FromResult(IsDeviceIDValid(savedDeviceId) ? savedDeviceId! : string.Empty);
        }

        /// <summary>
        /// V2 is the hardware-based id; V1 uses it only when the feature is on. Then the registry
        /// machine GUID, then a random GUID.
        /// </summary>
        private async Task<string> GenerateAndSaveMachineUuid(MeshnetMachineUuidVersion version)
        {
            // Because of the short-circuit, the feature flag is queried only for non-V2 requests.
            if (version == MeshnetMachineUuidVersion.V2 || await _featureConfig.IsNewMachineUUIDLogicEnabled())
            {
                string generatedDeviceId = GenerateUuidFromHardware();

                // An empty string from a hardware failure fails this check and drops through to
                // the registry source.
                if (IsDeviceIDValid(generatedDeviceId))
                {
                    _uuidStorage.Save(generatedDeviceId);
                    return await Task.FromResult(generatedDeviceId);
                }
            }

            var registryID = GetUuidFromRegistry();
            if (IsDeviceIDValid(registryID))
            {
                _uuidStorage.Save(registryID);
                return await Task.FromResult(registryID);
            }

            // A new GUID is random, so a machine reaching this point gets a different id each time
            // generation runs here, for example after DeleteUuid.
            var uniqueId = Guid.NewGuid().ToString();
            _uuidStorage.Save(uniqueId);
            return await Task.FromResult(uniqueId);
        }

        public void DeleteUuid()
        {
            _uuidStorage.DeleteUuid();
        }

        private static string GetUuidFromRegistry()
        {
            return OSInfo.GetMachineGUID();
        }

        private static bool ContainsNonPrintableAsciiCharacter(string deviceUuid)
        {
            // Checks only for codes above 127; control characters below 32 are not rejected.
            return deviceUuid.Any(c => c > 127);
        }

        /// <summary>
        /// For example, null, "" and "  " are invalid, an ASCII GUID string is valid, and any
        /// string holding a character such as é is invalid.
        /// </summary>
        private static bool IsDeviceIDValid(string? deviceID) => !string.IsNullOrWhiteSpace(deviceID) && !ContainsNonPrintableAsciiCharacter(deviceID);

        /// <summary>
        /// Generates a unique identifier for the machine based on hardware components.
        /// </summary>
        /// <returns>A string representing the machine's unique identifier.</returns>
        private string GenerateUuidFromHardware()
        {
            try
            {
                // The builder combines disk, network adapter, processor and SMBIOS identifiers
                // into one string.
                return new DeviceIdBuilder()
                    .OnWindows(windows => windows
                        .AddDiskDriveSerialNumber()
                        .AddNetworkAdapterPermanentAddress()
                        .AddNetworkAdapterSerialNumber()
                        .AddProcessorProcessorId()
                        .AddSmBiosSerialNumber())
                    .ToString();
            }
            catch (Exception e)
            {
                // Failures are reported and logged rather than thrown, and the empty return lets
                // the caller fall back.
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.HardwareIdGenerationFailed, e.Message ?? "", e));
                _log.LogError(e, "Failed to generate meshnet machine UUID from hardware components.");
            }

            return string.Empty;
        }
    }
}
