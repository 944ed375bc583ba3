namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>
    /// Decides whether a file carries the expected code signature.
    /// </summary>
    public interface ICertificateVerificator
    {
        bool VerifyFileSignature(string fileName);
    }
}
