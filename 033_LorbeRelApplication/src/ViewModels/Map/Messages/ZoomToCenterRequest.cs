/*
 * Immutable UI event that carries the target scale for a zoom around the center.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Map.Messages;

public class ZoomToCenterRequest : IUiEvent
{
    public ZoomToCenterRequest(double newScale)
    {
        NewScale = newScale;
    }

    public double NewScale { get; }
}
