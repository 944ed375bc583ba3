namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// Marks the class as the pipe server of the interface T.
    /// </summary>
    public interface IServe<T>
    {
    }
}
