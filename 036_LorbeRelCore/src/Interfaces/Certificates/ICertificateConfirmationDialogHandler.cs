/*
 * Shows certificate details as strings in a dialog, and the nullable bool result allows null as a
 * third outcome.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Certificates
{
    public interface ICertificateConfirmationDialogHandler
    {
        Task<bool?> ShowCertificateConfirmationDialog(string issuer, string issuedTo, string validFrom, string validTo, string thumbprint);
    }
}
