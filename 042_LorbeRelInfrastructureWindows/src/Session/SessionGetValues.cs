namespace LorbeRel.Infrastructure.Windows.Session
{
    /// <summary>
    /// Query request for the current session values; it carries nothing.
    /// </summary>
    public struct SessionGetValues
    {
    }
}
