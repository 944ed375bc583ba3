/*
 * Implements the certificate check by logging a warning and reporting every file as valid, without
 * opening or inspecting the file named by its argument.
 */
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    internal class DummyCertificateVerificator : ICertificateVerificator
    {
        public bool VerifyFileSignature(string fileName)
        {
            _logger.Warn("File signature check is disabled in this build.");
            return true;
        }

        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    }
}
