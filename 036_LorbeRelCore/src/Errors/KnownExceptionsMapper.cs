/*
 * Sorts an exception, plus optional extra data, into one KnownExceptions value.
 * DetermineExceptionType tests its switch arms from top to bottom and takes the first one that
 * matches. A specific arm therefore wins over the general IKnownException arm, which sees only
 * exceptions that no earlier arm took. Three private helpers refine the broad cases:
 * ArgumentException by stack trace, VPN failures by the connection type in additionalInfo, and API
 * exceptions by message text. Anything left unmatched becomes Undefined.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace LorbeRel.Core.Errors
{
    [SuppressMessage("Style", "IDE0066")]
    public static class KnownExceptionsMapper
    {
        [SuppressMessage("NDepend", "ND1103:UseReadOnlyStructsWhenPossible", Justification = "There is no readonly members")]
        public static KnownExceptions DetermineExceptionType(Exception ex, Dictionary<string, object> additionalInfo = null)
        {
            KnownExceptions exceptionType;
            switch (ex)
            {
                // This arm takes every ArgumentException subtype, ArgumentNullException included,
                // so any of them that MapArgumentException does not recognise ends as Undefined
                // without reaching the later arms.
                case ArgumentException argumentException:
                    exceptionType = MapArgumentException(argumentException);
                    break;

                // The match rests only on stack trace text. A Win32Exception that was created but
                // never thrown has a null StackTrace and falls through to the later arms.
                case Win32Exception win32Exception when win32Exception.StackTrace != null
                    && (win32Exception.StackTrace.Contains(
                            "MS.Win32.UnsafeNativeMethods.PostMessage(HandleRef hwnd, WindowMessage msg, IntPtr wparam, IntPtr lparam)")
                        || win32Exception.StackTrace.Contains(
                            "System.Windows.Interop.HwndTarget.UpdateWindowSettings(bool enableRenderTarget, Nullable<T> channelSet)")):
                    // Enabling/disabling the WPF desktop composition fails sometimes. The reason and the fix are not clear yet,
                    // so just ignoring this exception for now.
                    exceptionType = KnownExceptions.NotEnoughQuota;
                    break;

                case LorbeRelApiException lorbeRelApiException:
                    exceptionType = MapLorbeRelApiException(lorbeRelApiException);
                    break;

                case LorbeRelTooManyRequestsException _:
                    exceptionType = KnownExceptions.LorbeRelTooManyRequests;
                    break;

                case LorbeRelContentTypeMismatchException _:
                    exceptionType = KnownExceptions.LorbeRelContentTypeMismatch;
                    break;

                case VpnConnectionFailedException vpnConnectionFailedException:
                    exceptionType = MapVpnConnectionFailedException(additionalInfo);
                    break;

                // Only a message containing that exact text matches; any other COMException goes
                // on to the later arms.
                case COMException comException when
                    comException.Message.Contains("HRESULT: 0x80263001"):
                    // When clicking the screen after the screen saver turned off (while desktop composition disabled), an ExternalException with this message appears
                    exceptionType = KnownExceptions.DesktopCompositionDisabled;
                    break;
                case LorbeRelAPITokenException tokenException
                    when tokenException.Message.EqualsIgnoringCase("Renewal token is expired"):
                    exceptionType = KnownExceptions.RenewalTokenExpired;
                    break;

                // Only TaskCanceledException and its subclasses match here; a plain
                // OperationCanceledException goes on to the later arms.
                case TaskCanceledException _:
                    exceptionType = KnownExceptions.TaskCanceledException;
                    break;

                case AppDomainUnloadedException _:
                    exceptionType = KnownExceptions.AppDomainUnloadedException;
                    break;

                // Types such as BlockedEndpointException, MqttClientException and
                // NoInternetException reach this arm and supply their own kind. An IKnownException
                // that also matches an earlier arm never gets here.
                case IKnownException knownException:
                    exceptionType = knownException.Type;
                    break;

                // The path is matched with backslash separators. Any other
                // UnauthorizedAccessException message drops to default and becomes Undefined.
                case UnauthorizedAccessException unathException
                    when unathException.Message.Contains("FeatureConfigs\\ThreatProtection.json"):
                    exceptionType = KnownExceptions.UnauthorizedThreatProtectionJsonAccess;
                    break;

                default:
                    exceptionType = KnownExceptions.Undefined;
                    break;
            }

            return exceptionType;
        }

        /// <summary>
        /// Returns Size only when the exception was actually thrown, so its stack trace is not
        /// null, and that trace contains a System.Windows.Size frame; otherwise it returns
        /// Undefined.
        /// </summary>
        private static KnownExceptions MapArgumentException(ArgumentException argumentException)
        {
            if (argumentException.StackTrace != null
                && argumentException.StackTrace.ContainsIgnoringCase(
                    "at System.Windows.Size"))
            {
                return KnownExceptions.Size;
            }

            return KnownExceptions.Undefined;
        }

        private static KnownExceptions MapVpnConnectionFailedException(Dictionary<string, object> additionalInfo)
        {
            // Example: additionalInfo {"Type": "ValsaLiaUdp"} gives VpnConnectionFailedValsaLia.
            // The comparison is exact, so "openvpn" in lower case falls back to the generic kind.
            // The value is turned into text with ToString, so an enum value with a matching name
            // works as well.
            if (additionalInfo != null && additionalInfo.TryGetValue("Type", out var connectionType))
            {
                // Both ValsaLia types map to one kind; unknown or missing types fall back to the
                // generic VpnConnectionFailed.
                switch (connectionType.ToString())
                {
                    case "ValsaLia":
                    case "ValsaLiaUdp":
                        {
                            return KnownExceptions.VpnConnectionFailedValsaLia;
                        }
                    case "OpenVpn":
                        {
                            return KnownExceptions.VpnConnectionFailedOpenVpn;
                        }
                }
            }

            return KnownExceptions.VpnConnectionFailed;
        }

        /// <summary>
        /// A null, empty or whitespace message is Undefined before any text check runs. The checks
        /// then run in order, and only the first uses the case-insensitive resource text; the two
        /// download checks are case-sensitive. Example: "Failed to download server loads: timeout"
        /// gives FailedToGetServersLoads.
        /// </summary>
        private static KnownExceptions MapLorbeRelApiException(LorbeRelApiException lorbeRelApiException)
        {
            KnownExceptions exceptionType;
            if (string.IsNullOrWhiteSpace(lorbeRelApiException.Message))
            {
                exceptionType = KnownExceptions.Undefined;
            }
            else if (lorbeRelApiException.Message.ContainsIgnoringCase(Exceptions.ValsaLiaEmptyPrivateKey))
            {
                exceptionType = KnownExceptions.ValsaLiaEmptyPrivateKey;
            }
            else if (lorbeRelApiException.Message.Contains("Failed to download server loads"))
            {
                exceptionType = KnownExceptions.FailedToGetServersLoads;
            }
            else if (lorbeRelApiException.Message.Contains("Failed to download servers"))
            {
                exceptionType = KnownExceptions.FailedToGetServers;
            }
            else
            {
                exceptionType = KnownExceptions.Undefined;
            }

            return exceptionType;
        }
    }
}
