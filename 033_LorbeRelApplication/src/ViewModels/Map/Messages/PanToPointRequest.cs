/*
 * Immutable UI event that carries the map point for a pan without animation.
 */
using System.Windows;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Map.Messages;

public class PanToPointRequest : IUiEvent
{
    public PanToPointRequest(Point point)
    {
        Point = point;
    }

    public Point Point { get; }
}
