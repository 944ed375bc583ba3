/*
 * Code-behind for a user control that loads its XAML layout and exposes one bindable Thickness
 * property, ConnectButtonRadius.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Views.Header
{
    /// <summary>
    ///     Interaction logic for ConnectButtonView.xaml
    /// </summary>
    public partial class ConnectButtonView : UserControl
    {
        /// <summary>
        /// Registered with a uniform Thickness of 14 on every side, so the value is 14,14,14,14
        /// until a style or binding sets another.
        /// </summary>
        public static readonly DependencyProperty ConnectButtonRadiusProperty =
            DependencyProperty.Register(nameof(ConnectButtonRadius), typeof(Thickness), typeof(ConnectButtonView),
                new PropertyMetadata(new Thickness(14d)));

        public ConnectButtonView()
        {
            InitializeComponent();
        }

        public Thickness ConnectButtonRadius
        {
            get => (Thickness) GetValue(ConnectButtonRadiusProperty);
            set => SetValue(ConnectButtonRadiusProperty, value);
        }
    }
}
