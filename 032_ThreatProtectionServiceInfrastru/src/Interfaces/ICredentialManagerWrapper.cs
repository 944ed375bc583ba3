/*
 * Looks up a stored credential by its name through one method.
 */
using BrareVan.Liberation.CredentialManager.Credential;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface ICredentialManagerWrapper
    {
        Credential Get(string credentialName);
    }
}
