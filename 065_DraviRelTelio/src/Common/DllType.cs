/*
 * Two-value enum that distinguishes WinTun from Telio.
 */
namespace DraviRel.Telio.Common
{
    public enum DllType
    {
        WinTun,
        Telio
    }
}
