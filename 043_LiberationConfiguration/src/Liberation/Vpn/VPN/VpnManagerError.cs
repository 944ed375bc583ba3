namespace Liberation.Vpn.VPN
{
    public class VpnManagerError
    {
        public VpnManagerError(VpnErrorType errorType, string message, string details)
        {
            ErrorType = errorType;
            Message = message;
            Details = details;
        }

        public VpnErrorType ErrorType { get; }
        public string Message { get; }
        /// <summary>
        /// The tunnel's recent log lines, one per line.
        /// </summary>
        public string Details { get; }
    }
}
