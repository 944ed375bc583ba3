/*
 * Maps any caught exception to a KnownExceptions category so callers can react to a category
 * instead of a concrete type. DetermineExceptionType tries its switch cases from top to bottom,
 * and the first case that matches wins. Argument, API and VPN exceptions are passed to private
 * helpers that look at the stack trace, the message or the additional data. Anything that no case
 * or helper recognises becomes KnownExceptions.Other.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using Exceptions = LorbeRel.Resources.Properties.Exceptions;

namespace LorbeRel.Core.Errors;

public static class KnownExceptionsMapper
{
    public static KnownExceptions DetermineExceptionType(Exception ex)
    {
        // Case order matters here, because a type pattern also matches subclasses. For example,
        // ArgumentNullException is caught by the ArgumentException case. A
        // LorbeRelAPITokenException whose message differs from the renewal text falls through to
        // the later cases.
        switch (ex)
        {
            case ArgumentException argumentException:
                return MapArgumentException(argumentException);
            // The property pattern skips exceptions that have no stack trace, such as one that was
            // created but never thrown. Such an exception is only recognised by the text of one of
            // these two frames.
            case Win32Exception { StackTrace: not null } win32Exception
                when win32Exception.StackTrace.Contains(
                    "MS.Win32.UnsafeNativeMethods.PostMessage(HandleRef hwnd, WindowMessage msg, IntPtr wparam, IntPtr lparam)") ||
                     win32Exception.StackTrace.Contains(
                         "System.Windows.Interop.HwndTarget.UpdateWindowSettings(bool enableRenderTarget, Nullable<T> channelSet)"):
                return KnownExceptions.OsUiDbusError;
            case LorbeRelApiException apiEx:
                return MapLorbeRelApiException(apiEx);
            case LorbeRelTooManyRequestsException:
                return KnownExceptions.LorbeRelTooManyRequests;
            case LorbeRelContentTypeMismatchException:
                return KnownExceptions.LorbeRelContentTypeMismatch;
            case VpnConnectionFailedException vpn:
                return MapVpnConnectionFailedException(vpn.AdditionalContent);
            // Only the message text is checked for this HRESULT, not the ErrorCode property.
            case COMException coEx when coEx.Message.Contains("HRESULT: 0x80263001"):
                return KnownExceptions.WindowsUpdatesRequired;
            case LorbeRelAPITokenException lorbeRelApiTokenException when
                lorbeRelApiTokenException.Message.EqualsIgnoringCase("Renewal token is expired"):
                return KnownExceptions.LorbeRelRenewAccessTokenExpired;
            case TaskCanceledException:
                return KnownExceptions.TimeoutException;
            case AppDomainUnloadedException:
                return KnownExceptions.MacOsApplicationLaunchError;
            // Any exception that implements IKnownException and was not matched above reports its
            // own category.
            case IKnownException knownException:
                return knownException.Type;
            case BlockedEndpointException:
                return KnownExceptions.BlockedEndpoint;
            case NoInternetException:
                return KnownExceptions.NoInternet;
            // Matches only when the message names this settings file. Any other access denial
            // falls through to Other.
            case UnauthorizedAccessException { Message: not null } accessException when
                accessException.Message.Contains("FeatureConfigs\\ThreatProtection.json"):
                return KnownExceptions.ThreatProtectionAccessError;
        }

        return KnownExceptions.Other;
    }

    /// <summary>
    /// Gives the platform-parameter category only when the stack trace mentions
    /// System.Windows.Size, ignoring case. Every other argument error gives Other.
    /// </summary>
    private static KnownExceptions MapArgumentException(ArgumentException argumentException)
    {
        if (argumentException.StackTrace != null && argumentException.StackTrace.ContainsIgnoringCase("at System.Windows.Size"))
        {
            return KnownExceptions.InvalidPlatformParameterError;
        }

        return KnownExceptions.Other;
    }

    private static KnownExceptions MapVpnConnectionFailedException(
        System.Collections.Generic.Dictionary<string, object>? additionalInfo)
    {
        // If the dictionary is missing or has no "Type" key, the result is the generic VPN
        // category.
        if (additionalInfo == null || !additionalInfo.TryGetValue("Type", out object? value))
        {
            return KnownExceptions.VpnConnectFailedGenericError;
        }

        // The switch compares strings exactly, so case matters. For example, "ValsaLiaUdp" maps to
        // the ValsaLia error, while "openvpn" in lower case falls to the generic error.
        switch (value.ToString())
        {
            case "ValsaLia":
            case "ValsaLiaUdp":
                return KnownExceptions.VpnConnectFailedValsaLiaError;
            case "OpenVpn":
                return KnownExceptions.VpnConnectFailedOpenVpnError;
            default:
                return KnownExceptions.VpnConnectFailedGenericError;
        }
    }

    private static KnownExceptions MapLorbeRelApiException(
        LorbeRelApiException lorbeRelApiException)
    {
        // A blank message cannot match any pattern, so it returns Other before any substring test.
        if (string.IsNullOrWhiteSpace(lorbeRelApiException.Message))
        {
            return KnownExceptions.Other;
        }

        // Only the private-key text comes from resources and is compared ignoring case. The two
        // download checks are literal and case-sensitive.
        if (lorbeRelApiException.Message.ContainsIgnoringCase(Exceptions.ValsaLiaEmptyPrivateKey))
        {
            return KnownExceptions.FailedConnectWithNlNoPrivateKey;
        }

        if (lorbeRelApiException.Message.Contains("Failed to download server loads"))
        {
            return KnownExceptions.DownloadServerLoadsFailed;
        }

        if (lorbeRelApiException.Message.Contains("Failed to download servers"))
        {
            return KnownExceptions.DownloadServersFailed;
        }

        return KnownExceptions.Other;
    }
}
