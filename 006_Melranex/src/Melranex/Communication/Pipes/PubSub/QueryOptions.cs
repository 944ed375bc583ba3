using System;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// How long a query may wait for its answer.
    /// </summary>
    public sealed record QueryOptions(TimeSpan Timeout);
}
