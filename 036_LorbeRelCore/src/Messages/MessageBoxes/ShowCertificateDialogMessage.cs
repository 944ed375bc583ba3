/*
 * Asks for a certificate dialog showing issuer, subject, validity range and thumbprint as
 * preformatted strings, and carries the user's answer back in Accepted.
 */
namespace LorbeRel.Core.Messages.MessageBoxes
{
    public class ShowCertificateDialogMessage
    {
        public ShowCertificateDialogMessage(string issuer, string issuedTo, string validFrom, string validTo, string thumbprint)
        {
            Issuer = issuer;
            IssuedTo = issuedTo;
            ValidFrom = validFrom;
            ValidTo = validTo;
            Thumbprint = thumbprint;

            // Null means undecided; as this is a class, a receiver that sets Accepted writes the
            // answer into the sender's own instance.
            Accepted = null;
        }

        public string Issuer { get; }
        public string IssuedTo { get; }
        public string ValidFrom { get; }
        public string ValidTo { get; }
        public string Thumbprint { get; }
        public bool? Accepted { get; set; }
    }
}
