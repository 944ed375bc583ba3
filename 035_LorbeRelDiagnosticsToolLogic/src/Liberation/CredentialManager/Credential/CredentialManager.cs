using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Liberation.CredentialManager.Credential
{
    /// <summary>
    /// Generic credentials in the Windows Credential Manager of the current user.
    /// </summary>
    public class CredentialManager : ICredentialManager
    {
        private const int CredTypeGeneric = 1;
        private const int ErrorNotFound = 1168;

        /// <summary>
        /// A credential that is not stored counts as deleted.
        /// </summary>
        public void Delete(string credentialName)
        {
            if (!CredDelete(credentialName, CredTypeGeneric, 0) && Marshal.GetLastWin32Error() != ErrorNotFound)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        [DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredDelete(string target, int type, int flags);
    }
}
