/*
 * Defines a callback that receives a changed value; T is contravariant, so a listener for a base
 * type also accepts derived values.
 */
namespace LorbeRel.Core.Interfaces.Servers;

public interface IListenValueChanged<in T>
{
    void OnValueChanged(T value);
}
