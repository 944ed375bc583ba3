/*
 * Button subclass for header bar buttons that carries extra styling values as dependency
 * properties: three string Data values and two hover brushes, applied through its own default
 * style. Its static constructor points the default style key at HeaderButton, so WPF looks up a
 * theme style for this type instead of reusing Button's. Each instance marks itself hit-testable
 * inside WindowChrome, so it can take clicks while it sits in the window's caption area.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shell;
using LorbeRel.Core.Abstract.Log.Logging;

namespace LorbeRel.Views.Header.Controls
{
    public class HeaderButton : Button
    {
        /// <summary>
        /// The three string properties default to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(DataProperty), typeof(string), typeof(HeaderButton),
                new PropertyMetadata(""));

        public static readonly DependencyProperty DataHeightProperty =
            DependencyProperty.Register(nameof(DataHeightProperty), typeof(string), typeof(HeaderButton),
                new PropertyMetadata(""));

        public static readonly DependencyProperty DataWidthProperty =
            DependencyProperty.Register(nameof(DataWidthProperty), typeof(string), typeof(HeaderButton),
                new PropertyMetadata(""));

        /// <summary>
        /// Both hover brushes default to Transparent, so they paint nothing until a style or caller
        /// supplies other brushes.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundProperty =
            DependencyProperty.Register(nameof(HoverBackground), typeof(Brush), typeof(HeaderButton),
                new PropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty HoverForegroundProperty =
            DependencyProperty.Register(nameof(HoverForeground), typeof(Brush), typeof(HeaderButton),
                new PropertyMetadata(Brushes.Transparent));

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        static HeaderButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderButton),
                new FrameworkPropertyMetadata(typeof(HeaderButton)));
        }

        public HeaderButton()
        {
            // Setting the WindowChrome attached property is wrapped so that a failure here is
            // logged through the class logger instead of stopping the button from being
            // constructed.
            try
            {
                SetValue(WindowChrome.IsHitTestVisibleInChromeProperty, true);
            }
            catch (Exception e)
            {
                _log.Error("Desktop composition is disabled. " + e);
            }
        }

        public Brush HoverBackground
        {
            get => (Brush) GetValue(HoverBackgroundProperty);
            set => SetValue(HoverBackgroundProperty, value);
        }

        public Brush HoverForeground
        {
            get => (Brush) GetValue(HoverForegroundProperty);
            set => SetValue(HoverForegroundProperty, value);
        }

        public string DataWidth
        {
            get => (string) GetValue(DataWidthProperty);
            set => SetValue(DataWidthProperty, value);
        }

        public string DataHeight
        {
            get => (string) GetValue(DataHeightProperty);
            set => SetValue(DataHeightProperty, value);
        }

        public string Data
        {
            get => (string) GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
    }
}
