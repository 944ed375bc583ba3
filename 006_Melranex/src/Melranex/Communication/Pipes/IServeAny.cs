namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// Marks a pipe server class; it serves the interfaces named by its IServe&lt;T&gt;.
    /// </summary>
    public interface IServeAny
    {
    }
}
