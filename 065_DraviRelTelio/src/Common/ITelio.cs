using System;
using System.Threading.Tasks;
using DraviRel.Telio.Entities;

namespace DraviRel.Telio.Common
{
    /// <summary>
    /// Contract for the tunnel library itself. OnLogAction and OnEventAction are settable
    /// callbacks, so whoever sets them last replaces any earlier handler, and they should be
    /// assigned before Start if early log lines and events are wanted. Start takes the private key
    /// and the adapter type together. SetPrivateKey and GetPrivateKey let a key be changed later,
    /// or read back so it can be stored in config. DisconnectFromExitNode needs the public key that
    /// was passed to ConnectToExitNode. The meshnet configuration is passed as a JSON string, not
    /// as a typed object. Dispose is declared as a member returning Task, not through IDisposable,
    /// so a using block will not call it and it has to be awaited explicitly.
    /// </summary>
    public interface ITelio
    {
        /// <summary>
        ///     OnLogAction is triggered when there is something to be logged in telio
        /// </summary>
        Action<TelioLogLevel, string> OnLogAction { get; set; }

        /// <summary>
        ///     OnEventAction is triggered when there is an event happening in telio
        /// </summary>
        Action<TelioEvent> OnEventAction { get; set; }

        /// <summary>
        ///     Returns the device name
        /// </summary>
        Task<string> GetDeviceName(string fallbackName);

        /// <summary>
        ///     Initializes telio
        /// </summary>
        /// <param name="privateKey">Device private Key</param>
        /// <param name="adapter">The type of adapter used by telio</param>
        Task<TelioResult> Start(string privateKey, TelioAdapterType adapter);

        /// <summary>
        ///     Connect to specific exitNode
        /// </summary>
        Task<TelioResult> ConnectToExitNode(string publicKeyToConnect, string allowedIps, string endpoint);

        /// <summary>
        ///     Disconnects specificExitNode
        /// </summary>
        Task<TelioResult> DisconnectFromExitNode(string currentConnectedPublicKey);

        /// <summary>
        ///     Disconnects all exitNodes
        /// </summary>
        Task<TelioResult> DisconnectFromExitNodes();

        /// <summary>
        ///     Enables telio meshnet
        /// </summary>
        /// <param name="meshnetCfg">
        ///     Meshnet configuration object converted to json string
        /// </param>
        Task<TelioResult> SetMeshnet(string meshnetCfg);

        /// <summary>
        ///     Disables telio meshnet
        /// </summary>
        Task<TelioResult> SetMeshnetOff();

        /// <summary>
        ///     Disables telio
        /// </summary>
        Task<TelioResult> Stop();

        /// <summary>
        ///     Disposes the telio instance
        /// </summary>
        Task Dispose();

        /// <summary>
        ///     Generates a new secret key
        /// </summary>
        Task<string> GenerateSecretKey();

        /// <summary>
        ///     Sets the private key
        /// </summary>
        Task<TelioResult> SetPrivateKey(string privateKey);

        /// <summary>
        ///     Returns the device's private key so that it can be stored in config
        /// </summary>
        Task<string> GetPrivateKey();

        /// <summary>
        ///     Returns the public key of the device based on private key
        /// </summary>
        Task<string> GeneratePublicKey(string privateKey);

        /// <summary>
        ///     Returns the device's luid
        /// </summary>
        Task<ulong> GetDeviceLuid();
        /// <summary>
        ///     Returns the device's interface index assigned by windows
        /// </summary>
        Task<int> GetDeviceIndex();

    }
}
