/*
 * Security feature view model with a group, an order, and availability and enabled flags.
 */
namespace LorbeRel.Application.Core.ViewModels.SecurityScore
{
    public interface ISecurityFeatureViewModel
    {
        FeatureGroup Group { get; }

        int Order { get; }

        bool FeatureIsAvailable { get; }

        bool FeatureIsEnabled { get; }
    }
}
