namespace BrareVan.LorbeRel.NetworkConfiguration.Results
{
    /// <summary>
    /// Outcome of one network configuration command: OK with an empty message, or an error code
    /// with what the command reported.
    /// </summary>
    public class ErrorMessage
    {
        public ErrorMessage(string message, ErrorCode errorCode)
        {
            Message = message;
            ErrorCode = errorCode;
        }

        public static ErrorMessage Ok => new ErrorMessage(string.Empty, ErrorCode.OK);

        public string Message { get; }

        public ErrorCode ErrorCode { get; }
    }
}
