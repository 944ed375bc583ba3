/*
 * Three outcomes: not found, or one of two named kinds.
 */
namespace LorbeRel.Core.Models.WinDivert;

public enum WinDivertType
{
    NotFound,
    MelranexWinDivert,
    UnknownWinDivert
}
