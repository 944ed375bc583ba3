/*
 * Holds a connection error text for display, along with whether the error concerned an exit node.
 * For certain error types the constructor rewrites the text into a translated message.
 */
using System.Text.RegularExpressions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Errors
{
    public struct ConnectionErrorMessage
    {
        public string UserMessage { get; }
        public bool IsExitNode { get; }

        public ConnectionErrorMessage(string userMessage, VpnErrorType errorType = VpnErrorType.TimeOut, bool isExitNode = false)
        {
            IsExitNode = isExitNode;
            UserMessage = string.Empty;
            UserMessage = FormatUserFriendlyMessage(userMessage, errorType);
        }

        /// <summary>
        /// For the five listed error types, including the default TimeOut, the first run of digits
        /// in the message replaces the whole text. For example, "code 42, retry 7" yields 42, which
        /// fills the translated template. Messages with no digits, and every other error type, are
        /// returned unchanged.
        /// </summary>
        private static string FormatUserFriendlyMessage(string userMessage, VpnErrorType errorType)
        {
            var result = userMessage;

            switch (errorType)
            {
                case VpnErrorType.TimeOut:
                case VpnErrorType.AuthError:
                case VpnErrorType.CannotConnectToVpnServer:
                case VpnErrorType.ExitNodeVpnServer:
                case VpnErrorType.AutoConnectFailed:
                {
                    var networkLockMessage = Regex.Match(userMessage, @"\d+").Value;
                    if (!string.IsNullOrEmpty(networkLockMessage))
                    {
                        result = string.Format(TranslationKeys.ConnectionErrorMessageAutoconnectFailedMessage.GetValue(), int.Parse(networkLockMessage));
                    }
                    break;
                }
            }

            return result;
        }
    }
}
