/*
 * Map items that expose a settable single or double zoom type.
 */
namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public interface IDefaultActionZoom
{
    ZoomType ZoomType { get; set; }
}
