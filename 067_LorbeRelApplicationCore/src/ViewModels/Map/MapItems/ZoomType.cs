/*
 * Single or double zoom, as used by IDefaultActionZoom.
 */
namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public enum ZoomType
{
    Single,

    Double
}
