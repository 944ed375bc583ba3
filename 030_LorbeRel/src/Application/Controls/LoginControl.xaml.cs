/*
 * Code-behind for a login user control that exposes one bindable flag, UsernameIsReadonly, as a
 * dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.Controls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        public LoginControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Registered without metadata, so its value is false until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty UsernameIsReadonlyProperty =
            DependencyProperty.Register("UsernameIsReadonly", typeof(bool), typeof(LoginControl));

        public bool UsernameIsReadonly
        {
            get => (bool)GetValue(UsernameIsReadonlyProperty);
            set => SetValue(UsernameIsReadonlyProperty, value);
        }
    }
}
