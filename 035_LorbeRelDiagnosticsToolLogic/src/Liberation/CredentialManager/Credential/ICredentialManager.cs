/*
 * Contract for deleting a stored credential by its name.
 */
namespace Liberation.CredentialManager.Credential
{
    public interface ICredentialManager
    {
        void Delete(string credentialName);
    }
}
