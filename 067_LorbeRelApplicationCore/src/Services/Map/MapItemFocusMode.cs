/*
 * Chooses whether a map item gets no focus, focus, or focus with zoom.
 */
namespace LorbeRel.Application.Core.Services.Map
{
    public enum MapItemFocusMode
    {
        None,
        Focus,
        FocusWithZoom,
    }
}
