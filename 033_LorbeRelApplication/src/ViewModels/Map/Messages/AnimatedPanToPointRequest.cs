/*
 * Immutable UI event that carries the map point for an animated pan.
 */
using System.Windows;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Map.Messages;

public class AnimatedPanToPointRequest : IUiEvent
{
    public AnimatedPanToPointRequest(Point point)
    {
        Point = point;
    }

    public Point Point { get; }
}
