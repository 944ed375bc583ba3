namespace ThreatProtection.Wrapper.Contracts
{
    /// <summary>
    /// The native library's reply when a call fails: {"error": {"code": ..., "message": ...}}.
    /// </summary>
    public class ErrorResponse
    {
        public ErrorDetails Error { get; set; }
    }

    public class ErrorDetails
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
