using System;
using System.Windows;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    /// <summary>
    /// Geometry of the two progress-ring arcs on the 128x128 canvas (centre 64,64): each arc's radius
    /// keeps its stroke inside the canvas, both start at the top, and the value arc runs clockwise
    /// over the share of 360 degrees the value takes between the minimum and maximum.
    /// </summary>
    public class ArcCalculator
    {
        private const double Centre = 64.0;
        private const double FullCircle = 360.0;

        /// <summary>
        /// An arc cannot end on its own start point, so a full circle ends just short of it (as
        /// AngleToPointConverter does).
        /// </summary>
        private const double AlmostFullCircle = 359.99;

        private readonly double _backgroundThickness;
        private readonly double _valueThickness;

        public ArcCalculator(double backgroundThickness, double valueThickness)
        {
            _backgroundThickness = backgroundThickness;
            _valueThickness = valueThickness;
        }

        public Size BackgroundCircleRadius { get; private set; }
        public Point BackgroundCircleStartPosition { get; private set; }
        public Point BackgroundCircleEndPosition { get; private set; }
        public Size ValueCircleRadius { get; private set; }
        public Point ValueCircleStartPosition { get; private set; }
        public Point ValueCircleEndPosition { get; private set; }
        public double ValueAngle { get; private set; }

        public void Calculate(double minValue, double maxValue, double value)
        {
            var range = maxValue - minValue;
            // An empty range, or a value below the minimum, draws no value arc; above the maximum
            // draws the full circle.
            var share = range > 0 ? (value - minValue) / range : 0;
            ValueAngle = Math.Clamp(share, 0, 1) * FullCircle;

            var backgroundRadius = Centre - _backgroundThickness / 2;
            BackgroundCircleRadius = new Size(backgroundRadius, backgroundRadius);
            BackgroundCircleStartPosition = PointAt(0, backgroundRadius);
            BackgroundCircleEndPosition = PointAt(AlmostFullCircle, backgroundRadius);

            var valueRadius = Centre - _valueThickness / 2;
            ValueCircleRadius = new Size(valueRadius, valueRadius);
            ValueCircleStartPosition = PointAt(0, valueRadius);
            ValueCircleEndPosition = PointAt(ValueAngle < FullCircle ? ValueAngle : AlmostFullCircle, valueRadius);
        }

        /// <summary>
        /// Angle 0 is at the top and angles run clockwise.
        /// </summary>
        private static Point PointAt(double angle, double radius)
        {
            var radians = angle * Math.PI / 180;
            return new Point(Centre + Math.Sin(radians) * radius, Centre - Math.Cos(radians) * radius);
        }
    }
}
