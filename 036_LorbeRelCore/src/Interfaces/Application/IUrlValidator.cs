/*
 * Two Try-pattern URL checks; the NotNullWhen attribute tells the compiler that validUri is
 * non-null whenever the method returns true.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Interfaces.Application;

public interface IUrlValidator
{
    public bool TryValidateTrustedUrl(string url, [NotNullWhen(returnValue: true)] out Uri? validUri);

    public bool TryValidateUrl(string url, [NotNullWhen(returnValue: true)] out Uri? validUri);
}
