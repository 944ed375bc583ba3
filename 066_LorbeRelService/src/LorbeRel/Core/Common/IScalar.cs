namespace LorbeRel.Core.Common;

/// <summary>
/// One value, computed when asked for.
/// </summary>
public interface IScalar<out T>
{
    T Value();
}
