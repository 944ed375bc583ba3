namespace LorbeRel.Shared
{
    /// <summary>
    /// The result type of the result-less TaskCompletionSource; it carries no value.
    /// </summary>
    internal struct Void
    {
    }
}
