/*
 * Base class that forwards its operations to the Telio object held in Instance, which must be set
 * before any call. CreateNewTelio builds that object from the feature builder's JSON config plus
 * event and log callbacks. The async methods contain no await, so each runs synchronously and
 * returns an already completed task. An exception from Instance, including a null Instance, is
 * stored in the returned task rather than thrown at the call. The device methods turn the adapter
 * LUID into an interface index and name, falling back instead of failing.
 */
using DraviRel.Telio.Results;
using DraviRel.Telio.Common;
using DraviRel.Telio.Entities;
using DraviRel.Telio.Entities.TelioFeatures;
using DraviRel.Telio.Utilities;
using System;
using System.Threading.Tasks;

namespace DraviRel.Telio
{
    public abstract class TelioInstance : ITelio
    {
        private ITelio _telioImplementation;
        public Telio Instance { get; set; }

        public static Telio CreateNewTelio(TelioFeaturesBuilder telioFeatures, Telio.EventDelegate onEvent,
            TelioLogLevel logLevel, Telio.LoggerDelegate onTelioLog)
        {
            return new Telio(telioFeatures.BuildJsonConfig(), onEvent, logLevel, onTelioLog);
        }

        public async Task<TelioResult> ConnectToExitNode(string publicKey, string allowedIps, string endpoint)
        {
            return Instance.ConnectToExitNode(publicKey, allowedIps, endpoint);
        }

        public async Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey)
        {
            return Instance.DisconnectFromExitNode(currentConnectedPublicKey);
        }

        public async Task<TelioResult> DisconnectFromExitNodes()
        {
            return Instance.DisconnectFromExitNodes();
        }

        public async Task<TelioResult> SetMeshnet(string meshnetCfg)
        {
            return Instance.SetMeshnet(meshnetCfg);
        }

        public async Task<TelioResult> SetMeshnetOff()
        {
            return Instance.SetMeshnetOff();
        }

        public async Task<TelioResult> Stop()
        {
            return Instance.Stop();
        }

        public async Task Dispose()
        {
            Instance.Dispose();
        }

        public async Task<string> GenerateSecretKey()
        {
            return Instance.GenerateSecretKey();
        }

        public async Task<string> GeneratePublicKey(string privateKey)
        {
            return Instance.GeneratePublicKey(privateKey);
        }

        public async Task<TelioResult> SetPrivateKey(string privateKey)
        {
            return Instance.SetPrivateKey(privateKey);
        }

        public async Task<int> GetDeviceIndex()
        {
            try
            {
                var luid = Instance.GetAdapterLuid();

                // A zero return from the conversion is taken as success; any other code or an
                // exception gives -1.
                if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out uint index) == 0)
                {
                    return (int) index;
                }
            }
            catch (Exception)
            {
            }

            return -1;
        }

        public async Task<string> GetDeviceName(string fallbackName)
        {
            try
            {
                var luid = Instance.GetAdapterLuid();
                if (WinPlatform.ConvertInterfaceLuidToIndex(ref luid, out uint index) != 0)
                {
                    return fallbackName;
                }

                // fallbackName is passed on to the lookup, and is also returned here for a failed
                // conversion or any exception.
                return WmiDns.InterfaceIndexToName(index, fallbackName);
            }
            catch
            {
                return fallbackName;
            }
        }

        public async Task<ulong> GetDeviceLuid()
        {
            // Unlike the index and name methods, there is no exception handling here, so failures
            // surface in the returned task.
            return Instance.GetAdapterLuid();
        }

        public async Task<string> GetPrivateKey()
        {
            return Instance.GetPrivateKey();
        }

        public async Task<TelioResult> Start(string privateKey, TelioAdapterType adapter)
        {
            return Instance.Start(privateKey, adapter);
        }

        /// <summary>
        /// Both callbacks default to no-ops, so invoking them needs no null check unless a caller
        /// assigns null.
        /// </summary>
        public Action<TelioLogLevel, string> OnLogAction { get; set; } = (_, _) => { };
        public Action<TelioEvent> OnEventAction { get; set; } = _ => { };
    }
}
