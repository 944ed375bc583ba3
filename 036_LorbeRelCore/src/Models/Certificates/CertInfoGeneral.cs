/*
 * Wraps an X.509 certificate with settable shown and trusted flags and an init-only embedded flag,
 * and renders them with key certificate fields as a multi-line report.
 */
using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Models.Certificates;

public class CertInfoGeneral(bool isShown, bool isTrusted, X509Certificate2 certificate)
{
    public X509Certificate2 Certificate { get; } = certificate;
    public bool IsShown { get; set; } = isShown;
    public bool IsTrusted { get; set; } = isTrusted;
    public bool IsEmbedded { get; init; }

    /// <summary>
    /// Lines always end with CRLF whatever the platform, and IsEmbedded is left out.
    /// </summary>
    public override string ToString() =>
        $"Certificate information for {Certificate.Subject}:\r\n" +
        $"Thumbprint      : {Certificate.Thumbprint},\r\n" +
        $"Serial Number   : {Certificate.SerialNumber},\r\n" +
        $"Issuer          : {Certificate.Issuer},\r\n" +
        $"Expiration Date : {Certificate.NotAfter:yyyy-MM-dd},\r\n" +
        $"IsShown         : {IsShown},\r\n" +
        $"IsTrusted       : {IsTrusted}";
}
