/*
 * Immutable UI event that carries the target scale and the focus point for an animated zoom. The
 * constructor takes the scale first.
 */
using System.Windows;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Map.Messages;

public class AnimatedZoomToPointRequest : IUiEvent
{
    public AnimatedZoomToPointRequest(double newScale, Point focusPoint)
    {
        FocusPoint = focusPoint;
        NewScale = newScale;
    }

    public Point FocusPoint { get; }

    public double NewScale { get; }
}
