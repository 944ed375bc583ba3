/*
 * Lists the two ValsaLia implementation kinds the code can select between.
 */
namespace LorbeRel.Core.Enums;

public enum ValsaLiaImplementationType
{
    ValsaLia,
    ValsaLiaTelio,
}
