using Melranex.Communication.Grpc;

namespace UpdaterWindowsService.Internals
{
    /// <summary>
    /// What this service offers its products: interactive updates (the product is told at each
    /// step); no silent or postponed installs.
    /// </summary>
    internal static class UpdateServiceCapabilities
    {
        public static ServiceCapabilitiesResponse GetCapabilities() => new ServiceCapabilitiesResponse
        {
            Version = "1.0",
            InteractiveUpdate = true
        };
    }
}
