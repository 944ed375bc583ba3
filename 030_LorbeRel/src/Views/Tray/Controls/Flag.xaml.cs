/*
 * User control for a flag image that exposes a bindable CountryCode string.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Views.Tray.Controls
{
    public partial class Flag : UserControl
    {
        /// <summary>
        /// Registered with empty metadata, so CountryCode is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty CountryCodeProperty =
            DependencyProperty.Register(nameof(CountryCode), typeof(string), typeof(Flag), new PropertyMetadata());

        public Flag()
        {
            InitializeComponent();
        }

        public string CountryCode
        {
            get => (string) GetValue(CountryCodeProperty);
            set => SetValue(CountryCodeProperty, value);
        }
    }
}
