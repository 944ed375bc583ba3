/*
 * Drives a ring-shaped progress display made of a full background circle and a value arc. Value
 * changes, property changes on either arc and attaching the view all lead to RefreshControl.
 * RefreshControl asks an ArcCalculator for radii, start and end points and the value angle, then
 * writes them onto the two ProgressArc objects. Value also keeps a percent text in step and turns
 * rounded ends on only when it is above zero.
 */
using Caliburn.Micro;
using System.Windows;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class SecurityScoreProgressViewModel : Screen
    {
        private double _value;
        private string _valuePercent;
        private bool _hasRoundedEnds;

        public ProgressArc BackgroundCircle { get; set; } = new ProgressArc();

        public ProgressArc ValueCircle { get; set; } = new ProgressArc();

        public double MinValue { get; set; } = 0;

        public double MaxValue { get; set; } = 100;

        public double Value
        {
            get => _value;
            set
            {
                Set(ref _value, value);
                // The text is the raw value followed by a percent sign, for example 72 gives
                // "72%", regardless of MinValue and MaxValue; it is rewritten even when Set
                // reports no change.
                ValuePercent = $"{Value}%";
            }
        }
        
        public string ValuePercent
        {
            get => _valuePercent;
            set => Set(ref _valuePercent, value);
        }

        public bool HasRoundedEnds
        {
            get => _hasRoundedEnds;
            set => Set(ref _hasRoundedEnds, value);
        }

        public SecurityScoreProgressViewModel()
        {
            // This runs before the handlers below are attached, so the assignment triggers no
            // refresh.
            BackgroundCircle.Angle = 360; // this one is always fixed, so we don't want the property change notifying for it
            
            // Any property change on either arc, including the writes RefreshControl makes itself,
            // triggers another refresh.
            BackgroundCircle.PropertyChanged += OnCircleChanged;
            ValueCircle.PropertyChanged += OnCircleChanged;
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MaxValue):
                case nameof(MinValue):
                case nameof(Value):
                    RefreshControl();
                    break;
            }
        }

        private void OnCircleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshControl();
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            // Refreshing on attach makes the view's first layout use the current values instead of
            // the ProgressArc defaults.
            RefreshControl();
        }

        private void RefreshControl()
        {
            var calculator = new ArcCalculator(BackgroundCircle.Thickness, ValueCircle.Thickness);
            calculator.Calculate(MinValue, MaxValue, Value);

            BackgroundCircle.Radius = calculator.BackgroundCircleRadius;
            BackgroundCircle.StartPosition = calculator.BackgroundCircleStartPosition;
            BackgroundCircle.EndPosition = calculator.BackgroundCircleEndPosition;

            ValueCircle.Radius = calculator.ValueCircleRadius;
            ValueCircle.StartPosition = calculator.ValueCircleStartPosition;
            ValueCircle.EndPosition = calculator.ValueCircleEndPosition;
            ValueCircle.Angle = calculator.ValueAngle;

            // Round caps are used only once there is some value; at zero or below the ends stay
            // flat.
            HasRoundedEnds = Value > 0;
        }
    }
}
