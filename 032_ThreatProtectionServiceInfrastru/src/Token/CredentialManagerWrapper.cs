/*
 * Wraps credential lookup by name so that any failure is logged as a CredentialManagerException
 * and an empty Credential is returned instead of an exception.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.CredentialManager.Credential;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Token;

public class CredentialManagerWrapper : ICredentialManagerWrapper
{
    private readonly ILogger<CredentialManagerWrapper> _logger;
    private readonly ICredentialManager _credentialManager;

    public CredentialManagerWrapper(ILogger<CredentialManagerWrapper> logger, ICredentialManager credentialManager)
    {
        _logger = logger;
        _credentialManager = credentialManager;
    }

    public Credential Get(string credentialName)
    {
        try
        {
            return _credentialManager.Get(credentialName);
        }
        catch (Exception e)
        {
            // The credential name goes into both the logged message and the wrapped exception.
            var msg = "Failed to get credentials by name : " + credentialName;
            _logger.LogErrorReport(new CredentialManagerException(msg, e).StampStackTrace(), msg);
        }

        // Callers get this empty Credential on failure; TokenService checks its Secret for null
        // rather than catching.
        return new Credential();
    }
}
