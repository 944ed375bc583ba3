/*
 * Query key for a session reset, with flags choosing whether the connection id and the
 * connection-flow id are reset.
 */
namespace LorbeRel.Infrastructure.Windows.Session
{
    public struct SessionReset
    {
        public SessionReset(bool isConnection, bool isConnectionFlow)
        {
            IsConnection = isConnection;
            IsConnectionFlow = isConnectionFlow;
        }

        public bool IsConnection { get; set; }
        public bool IsConnectionFlow { get; set; }
    }
}
