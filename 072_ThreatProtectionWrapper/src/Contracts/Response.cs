namespace ThreatProtection.Wrapper.Contracts
{
    /// <summary>
    /// The native library's reply when a call succeeds: {"data": ...}.
    /// </summary>
    public class Response<T>
    {
        public T Data { get; set; }
    }
}
