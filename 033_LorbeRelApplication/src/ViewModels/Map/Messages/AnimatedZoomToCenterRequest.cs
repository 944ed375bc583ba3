/*
 * Immutable UI event that carries the target scale for an animated zoom around the center.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Map.Messages;

public class AnimatedZoomToCenterRequest : IUiEvent
{
    public AnimatedZoomToCenterRequest(double newScale)
    {
        NewScale = newScale;
    }

    public double NewScale { get; }
}
