/*
 * Cluster marker that behaves exactly like ClusterModel, except that its ZoomType starts as Double
 * instead of the enum default.
 */
namespace LorbeRel.Application.Core.ViewModels.Map.MapItems
{
    public class HugeClusterModel : ClusterModel
    {
        public HugeClusterModel(
            string name,
            double leftOffset,
            double topOffset,
            double height,
            double width,
            double outerCircleRadius,
            double innerCircleRadius,
            double borderThickness,
            bool isCityCluster)
            : base(name, leftOffset, topOffset, height, width, outerCircleRadius, innerCircleRadius, borderThickness, isCityCluster)
        {
        }

        /// <summary>
        /// Still settable, so callers can change the zoom type after construction.
        /// </summary>
        public override ZoomType ZoomType { get; set; } = ZoomType.Double;
    }
}
