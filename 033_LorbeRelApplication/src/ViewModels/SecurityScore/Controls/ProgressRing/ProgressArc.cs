/*
 * Holds the geometry of one drawn arc: start and end points, radius, sweep angle, and a fixed
 * stroke thickness of 6. The start point defaults to (64,0), the end point to (128,0), and the
 * radius and angle to zero. Each settable property raises a notification only when its value
 * changes. Thickness is get-only and never notifies, and SecurityScoreProgressViewModel reads it
 * when it builds its ArcCalculator.
 */
using System;
using System.Windows;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class ProgressArc : PropertyChangedBase
    {
        private Point _startPosition = new Point(64.0, 0.0);
        private Point _endPosition = new Point(128.0, 0.0);
        private Size _radius;
        private double _angle;

        public Point StartPosition
        {
            get => _startPosition;
            set
            {
                // Points are compared by their X and Y values, so assigning an equal point raises
                // nothing.
                if (Point.Equals(_startPosition, value))
                {
                    return;
                }

                _startPosition = value;
                NotifyOfPropertyChange(nameof(StartPosition));
            }
        }

        public Point EndPosition
        {
            get => _endPosition;
            set
            {
                if (Point.Equals(_endPosition, value))
                {
                    return;
                }

                _endPosition = value;
                NotifyOfPropertyChange(nameof(EndPosition));
            }
        }

        public Size Radius
        {
            get => _radius;
            set
            {
                if (Size.Equals(_radius, value))
                {
                    return;
                }

                _radius = value;
                NotifyOfPropertyChange(nameof(Radius));
            }
        }

        public double Angle
        {
            get => _angle;
            set
            {
                // The comparison is exact. Because NaN never equals itself, assigning NaN notifies
                // every time.
                if (_angle == value)
                {
                    return;
                }

                _angle = value;
                NotifyOfPropertyChange(nameof(Angle));
            }
        }

        public double Thickness { get; } = 6.0;
    }
}
