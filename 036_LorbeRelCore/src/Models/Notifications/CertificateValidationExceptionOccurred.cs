/*
 * Event pairing an X509 chain with the exception raised while validating it, so a subscriber gets
 * the chain and the failure together.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications;

public sealed class CertificateValidationExceptionOccurred : IBaseEvent
{
    public CertificateValidationExceptionOccurred(X509Chain chain, Exception e)
    {
        Chain = chain;
        Exception = e;
    }

    public X509Chain Chain { get; }
    public Exception Exception { get; }
}
