namespace LorbeRel.Infrastructure.Resiliency
{
    /// <summary>
    /// What the resiliency handler does after a failed attempt.
    /// </summary>
    public enum HttpRequestValidationResult
    {
        /// <summary>Try the same URL again.</summary>
        SkipMoveToNextUrl,

        /// <summary>Give up on this URL and try the next one.</summary>
        MoveToNextUrl,

        /// <summary>Stop trying altogether.</summary>
        Break
    }
}
