/*
 * Stops the threat protection service by name through ServiceReset, passing false as AppReset does
 * for its main service. It does not start the service again.
 */
using Liberation.Diagnostics.Internal.Reset;
using Liberation.Diagnostics.Logging;

namespace Liberation.Diagnostics
{
    public class ThreatProtectionReset
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly ServiceReset _serviceReset;

        public ThreatProtectionReset()
        {
            _serviceReset = new ServiceReset();
        }

        public void Execute(string serviceExeLocation, string threatProtectionServiceName)
        {
            _logger.Info("Stopping Threat Protection service");
            _serviceReset.Shutdown(threatProtectionServiceName, false);
        }
    }
}
