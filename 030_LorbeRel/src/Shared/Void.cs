namespace LorbeRel.Shared
{
    /// <summary>
    /// The result type of the result-less TaskCompletionSource beside it (System.Void cannot be a
    /// type argument).
    /// </summary>
    internal struct Void
    {
    }
}
