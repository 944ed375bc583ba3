namespace LorbeRel.Core.Autofac;

/// <summary>
/// How long a registered service's instance lives.
/// </summary>
public enum Lifetime
{
    Transient,
    Singleton,
}
