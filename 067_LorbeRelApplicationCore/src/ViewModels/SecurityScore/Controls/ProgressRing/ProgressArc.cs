/*
 * Holds the bindable geometry of one ring arc: start and end points, a radius held as a Size, a
 * sweep angle and a fixed stroke thickness of 6. Each settable property raises change
 * notification, so an owner can react whenever any part of the arc moves.
 */
using System.Windows;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class ProgressArc : PropertyChangedBase
    {
        /// <summary>
        /// The default points sit on the top edge of a 128-unit square; the owning view model
        /// overwrites them on refresh.
        /// </summary>
        private Point _startPosition = new Point(64, 0);
        private Point _endPosition = new Point(128, 0);

        private double _angle;
        private Size _radius;

        public double Thickness { get; } = 6;

        public Point StartPosition
        {
            get => _startPosition;
            set => Set(ref _startPosition, value);
        }

        public Point EndPosition
        {
            get => _endPosition;
            set => Set(ref _endPosition, value);
        }

        public Size Radius
        {
            get => _radius;
            set => Set(ref _radius, value);
        }

        public double Angle
        {
            get => _angle;
            set => Set(ref _angle, value);
        }
    }
}
