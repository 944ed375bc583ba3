/*
 * Classifies an exception into a KnownExceptions value by its type and, in most cases, by text in
 * its message or stack trace. DetermineExceptionType is an extension method whose switch tests
 * cases in order and returns the first match. An exception that matches no case, or matches a type
 * but fails its text check, yields KnownExceptions.None. Matching relies on substrings, so
 * different wording in a message or frame signature changes the result.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Errors;

public static class KnownExceptionsMapper
{
    public static KnownExceptions DetermineExceptionType(this Exception ex)
    {
        switch (ex)
        {
            // ArgumentException is checked first, so any subclass of it is mapped only by
            // MapArgumentException and never reaches later cases.
            case ArgumentException argumentException:
                return MapArgumentException(argumentException);
            // The when filter lets a Win32Exception without a matching stack fall through to later
            // cases and end at None.
            case Win32Exception win32Exception when IsWin32QuotaError(win32Exception):
                return KnownExceptions.Win32QuotaError;
            case LorbeRelApiException lorbeRelApiException:
                return MapLorbeRelApiException(lorbeRelApiException);
            case VpnConnectionFailedException exception:
                return MapVpnConnectionFailedException(exception);
            // Matching is on the HRESULT text in the message, not on the ErrorCode property.
            case COMException comException when comException.Message.Contains("HRESULT: 0x80263001"):
                return KnownExceptions.RdpComHResult0x80263001;
            case UnauthorizedAccessException unauthorizedAccessException
                when unauthorizedAccessException.Message.Contains(@"FeatureConfigs\ThreatProtection.json"):
                return KnownExceptions.ThreatProtectionConfigFileAccess;
            default:
                return KnownExceptions.None;
        }
    }

    private static bool IsWin32QuotaError(Win32Exception win32Exception)
    {
        // StackTrace is null for an exception that was never thrown, so such an exception never
        // counts as a quota error.
        if (win32Exception.StackTrace == null)
        {
            return false;
        }

        const string postMessage = "MS.Win32.UnsafeNativeMethods.PostMessage(HandleRef hwnd, WindowMessage msg, IntPtr wparam, IntPtr lparam)";
        const string updateWindowSettings = "System.Windows.Interop.HwndTarget.UpdateWindowSettings(bool enableRenderTarget, Nullable<T> channelSet)";
        // A match on either frame is enough: the WPF PostMessage call or the HwndTarget window
        // settings update.
        return win32Exception.StackTrace.Contains(postMessage)
            || win32Exception.StackTrace.Contains(updateWindowSettings);
    }

    private static KnownExceptions MapArgumentException(ArgumentException argumentException)
    {
        // The null-conditional with == true makes a missing stack trace count as no match, and the
        // comparison ignores case.
        if (argumentException.StackTrace?.ContainsIgnoringCase("at System.Windows.Size") == true)
        {
            return KnownExceptions.SizeIsNotFinite;
        }

        return KnownExceptions.None;
    }

    private static KnownExceptions MapVpnConnectionFailedException(VpnConnectionFailedException exception)
    {
        // Protocol names are compared exactly and case-sensitively; any other value, including
        // null, maps to the restart-needed error.
        return exception.Protocol switch
        {
            "ValsaLia" or "ValsaLiaUdp" => KnownExceptions.MeshnetConnectionLinuxExecutableFailed,
            _ => KnownExceptions.MeshnetConnectionFailureNeedsRestart,
        };
    }

    private static KnownExceptions MapLorbeRelApiException(LorbeRelApiException lorbeRelApiException)
    {
        if (string.IsNullOrWhiteSpace(lorbeRelApiException.Message))
        {
            return KnownExceptions.None;
        }

        // Guards are tried top to bottom, so a message containing both phrases maps to the private
        // key issue. The first check ignores case and the second is case-sensitive.
        return lorbeRelApiException.Message switch
        {
            _ when lorbeRelApiException.Message.ContainsIgnoringCase("Valsalia private key is empty")
                => KnownExceptions.VpnConnectionFailValsaliaPrivateKeyIssue,
            _ when lorbeRelApiException.Message.Contains("Failed to download server loads")
                => KnownExceptions.VpnConnectionFailServerLoadsRetrievalFailed,
            _ => KnownExceptions.None,
        };
    }
}
