/*
 * Names the two card layouts, full and minimal.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels
{
    public enum CardLayoutState
    {
        Full = 0,
        Minimal = 1,
    }
}
