/*
 * Pairs an error type with a message; both are set by the constructor and cannot be changed from
 * outside the class.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public class VpnErrorProxy
    {
        public VpnErrorProxy(VpnErrorTypeProxy errorType, string errorMessage)
        {
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public VpnErrorTypeProxy ErrorType { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
