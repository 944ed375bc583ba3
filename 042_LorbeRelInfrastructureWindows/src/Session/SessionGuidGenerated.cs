namespace LorbeRel.Infrastructure.Windows.Session
{
    /// <summary>
    /// Query request for a newly generated session guid; IsConnection picks the connection id over the app session id.
    /// </summary>
    public struct SessionGuidGenerated
    {
        public SessionGuidGenerated(bool isConnection)
        {
            IsConnection = isConnection;
        }

        public bool IsConnection { get; set; }
    }
}
