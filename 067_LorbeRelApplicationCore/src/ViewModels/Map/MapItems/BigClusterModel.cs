/*
 * Cluster map item that passes every constructor argument unchanged to ClusterModel and only
 * changes the default ZoomType to Double, which MapViewModel's click handling turns into two
 * zoom-level steps for IDefaultActionZoom items.
 */
using System;

namespace LorbeRel.Application.Core.ViewModels.Map.MapItems
{
    public class BigClusterModel: ClusterModel
    {
        public override ZoomType ZoomType { get; set; } = ZoomType.Double;

        public BigClusterModel(
            string name, 
            double leftOffset, 
            double topOffset, 
            double height, 
            double width, 
            double outerCircleRadius, 
            double innerCircleRadius, 
            double borderThickness,
            bool isCityCluster) : base(name, leftOffset, topOffset, height, width, outerCircleRadius, innerCircleRadius, borderThickness, isCityCluster)
        {
        }
    }
}
