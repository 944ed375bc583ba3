/*
 * Holds certificate details as ready-made strings for a confirmation message box. All values are
 * fixed at construction, nothing is parsed, and no change notifications are ever needed.
 */
namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

public class CertificateConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    public CertificateConfirmationDialogViewModel(
        string issuer,
        string issuedTo,
        string validFrom,
        string validTo,
        string thumbprint)
    {
        this.Issuer = issuer;
        this.IssuedTo = issuedTo;
        this.ValidFrom = validFrom;
        this.ValidTo = validTo;
        this.Thumbprint = thumbprint;
    }

    public string Issuer { get; }

    public string IssuedTo { get; }

    public string ValidFrom { get; }

    public string ValidTo { get; }

    public string Thumbprint { get; }
}
