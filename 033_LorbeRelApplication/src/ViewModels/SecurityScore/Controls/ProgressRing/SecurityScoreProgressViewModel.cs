/*
 * Drives a ring-shaped progress display from MinValue, MaxValue and Value. A background arc is
 * kept at a full 360 degrees, and a value arc's sweep is recalculated as values change. Any change
 * to the range, to Value, or to a property of either arc calls RefreshControl. RefreshControl runs
 * an ArcCalculator and writes radii, positions and the value angle back onto the two arcs. Writing
 * to an arc raises that arc's PropertyChanged, which calls RefreshControl again. That nested pass
 * stops once the setters see equal values and stay silent. Value also drives the ValuePercent text
 * and HasRoundedEnds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class SecurityScoreProgressViewModel : Screen
    {
        private ProgressArc _backgroundCircle = new ProgressArc();
        private ProgressArc _valueCircle = new ProgressArc();
        private double _minValue;
        /// <summary>
        /// With the defaults (minimum 0, maximum 100, value 0), the first refresh computes an empty
        /// value arc.
        /// </summary>
        private double _maxValue = 100;
        private double _value;
        private string _valuePercent;
        private bool _hasRoundedEnds;

        /// <summary>
        /// Replacing an arc through this setter raises only its own notification. It does not call
        /// RefreshControl, and the change handlers stay attached to the instances subscribed in the
        /// constructor.
        /// </summary>
        public ProgressArc BackgroundCircle
        {
            get => _backgroundCircle;
            set
            {
                if (Equals(_backgroundCircle, value))
                {
                    return;
                }

                _backgroundCircle = value;
                NotifyOfPropertyChange(nameof(BackgroundCircle));
            }
        }

        public ProgressArc ValueCircle
        {
            get => _valueCircle;
            set
            {
                if (Equals(_valueCircle, value))
                {
                    return;
                }

                _valueCircle = value;
                NotifyOfPropertyChange(nameof(ValueCircle));
            }
        }

        public double MinValue
        {
            get => _minValue;
            set
            {
                if (_minValue == value)
                {
                    return;
                }

                _minValue = value;
                NotifyOfPropertyChange(nameof(MinValue));
            }
        }

        public double MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue == value)
                {
                    return;
                }

                _maxValue = value;
                NotifyOfPropertyChange(nameof(MaxValue));
            }
        }

        public double Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                NotifyOfPropertyChange(nameof(Value));
            }
        }

        public string ValuePercent
        {
            get => _valuePercent;
            set
            {
                if (string.Equals(_valuePercent, value, StringComparison.Ordinal))
                {
                    return;
                }

                _valuePercent = value;
                NotifyOfPropertyChange(nameof(ValuePercent));
            }
        }

        public bool HasRoundedEnds
        {
            get => _hasRoundedEnds;
            set
            {
                if (_hasRoundedEnds == value)
                {
                    return;
                }

                _hasRoundedEnds = value;
                NotifyOfPropertyChange(nameof(HasRoundedEnds));
            }
        }

        public SecurityScoreProgressViewModel()
        {
            // The angle is set before the handlers are attached, so this does not trigger a
            // refresh. RefreshControl never writes the background angle, so it stays 360.
            BackgroundCircle.Angle = 360;
            BackgroundCircle.PropertyChanged += OnCircleChanged;
            ValueCircle.PropertyChanged += OnCircleChanged;

            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MaxValue):
                case nameof(MinValue):
                    RefreshControl();
                    break;
                case nameof(Value):
                    // Value is formatted with the current culture and not clamped to the range.
                    // For example, 75 gives "75%" and 120 gives "120%".
                    ValuePercent = $"{Value}%";
                    RefreshControl();
                    break;
            }
        }

        private void OnCircleChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshControl();
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            // Refreshing here gives a newly attached view computed geometry even if no property
            // has changed yet.
            RefreshControl();
        }

        private void RefreshControl()
        {
            // A new calculator is built on every refresh, from the two arcs' fixed thicknesses of
            // 6 each.
            var calculator = new ArcCalculator(BackgroundCircle.Thickness, ValueCircle.Thickness);
            calculator.Calculate(MinValue, MaxValue, Value);
            BackgroundCircle.Radius = calculator.BackgroundCircleRadius;
            BackgroundCircle.StartPosition = calculator.BackgroundCircleStartPosition;
            BackgroundCircle.EndPosition = calculator.BackgroundCircleEndPosition;
            ValueCircle.Radius = calculator.ValueCircleRadius;
            ValueCircle.StartPosition = calculator.ValueCircleStartPosition;
            ValueCircle.EndPosition = calculator.ValueCircleEndPosition;
            ValueCircle.Angle = calculator.ValueAngle;
            // Any value of 0 or below gives false. For example, 0 turns this off and 0.5 turns it
            // on.
            HasRoundedEnds = Value > 0;
        }
    }
}
