namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// A query whose answer is a TResult.
    /// </summary>
    public interface IQueryRequest<TResult>
    {
    }
}
