/*
 * Wraps the outcome of an up-sell invite email in a tuple of kind, message and code. The
 * constructor is private, so instances come only from the static factories.
 */
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Models.UpSell
{
    public class UpSellInviteEmailSendResult
    {
        public (EmailSendResultType Type, string Error, int ErrorCode) Result { get; }

        private UpSellInviteEmailSendResult(EmailSendResultType type, string error, int errorCode)
            => Result = (type, error, errorCode);

        public static UpSellInviteEmailSendResult Ok()
            => new(EmailSendResultType.Success, "", -1);

        /// <summary>
        /// The limit case carries localized text and the fixed code 800144; the factories without a
        /// code use -1.
        /// </summary>
        public static UpSellInviteEmailSendResult EmailLimitReached()
            => new(EmailSendResultType.LimitReached, Translations.InviteLimitReachedText, 800144);

        /// <summary>
        /// A null message becomes an empty string, so Error is never null.
        /// </summary>
        public static UpSellInviteEmailSendResult FailWithErrorCode(string message = "", int errorCode = -1)
            => new(EmailSendResultType.FailWithErrorCode, message ?? "", errorCode);

        public static UpSellInviteEmailSendResult UnknownFail()
            => new(EmailSendResultType.Unknown, "", -1);
    }
}
