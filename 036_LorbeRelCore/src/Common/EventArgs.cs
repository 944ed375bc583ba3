namespace LorbeRel.Core.Common;

/// <summary>
/// Event arguments that carry one value.
/// </summary>
public class EventArgs<T> : System.EventArgs
{
    public EventArgs(T data)
    {
        Data = data;
    }

    public T Data { get; }
}
