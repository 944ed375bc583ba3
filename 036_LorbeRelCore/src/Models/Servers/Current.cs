/*
 * Holds one value that OnValueChanged overwrites and Value() returns, so a reader gets the most
 * recently pushed value.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Core.Models.Servers;

public class Current<T> : IListenValueChanged<T>
{
    private T _value;

    public Current(T value)
    {
        _value = value;
    }

    public T Value()
    {
        return _value;
    }

    public void OnValueChanged(T value)
    {
        _value = value;
    }
}
