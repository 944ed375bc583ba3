namespace LorbeRel.Infrastructure.Windows.Session
{
    /// <summary>
    /// Query request for the current session guid; IsConnection picks the connection id over the app session id.
    /// </summary>
    public struct SessionGuidCurrent
    {
        public SessionGuidCurrent(bool isConnection)
        {
            IsConnection = isConnection;
        }

        public bool IsConnection { get; set; }
    }
}
