/*
 * Read-only data for a dialog asking the user to confirm a certificate, with outcomes from the
 * base class's buttons.
 */
namespace LorbeRel.Application.Core.ViewModels.MessageBoxes.Dialogs
{
    public class CertificateConfirmationDialogViewModel : BaseMessageBoxViewModel
    {
        /// <summary>
        /// All values are preformatted strings, so the dialog shows them exactly as given and does
        /// no date or thumbprint formatting.
        /// </summary>
        public CertificateConfirmationDialogViewModel(string issuer, string issuedTo, string validFrom, string validTo, string thumbprint)
        {
            Issuer = issuer;
            IssuedTo = issuedTo;
            ValidFrom = validFrom;
            ValidTo = validTo;
            Thumbprint = thumbprint;
        }
        
        public string Issuer { get; }
        
        public string IssuedTo { get; }
        
        public string ValidFrom { get; }

        public string ValidTo { get; }

        public string Thumbprint { get; }
    }
}
