namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Both sides of queries.
    /// </summary>
    public interface IQuery : IQuerySource, IQueryTarget
    {
    }
}
