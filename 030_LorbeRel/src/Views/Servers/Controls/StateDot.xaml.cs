/*
 * User control that exposes a VPN state as a dependency property, defaulting to Disconnected. It
 * also raises PropertyChanged when the state is assigned through the CLR property.
 */
using System.ComponentModel;
using System.Windows.Controls;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Views.Servers.Controls
{
    public partial class StateDot: UserControl, INotifyPropertyChanged
    {
        public static readonly System.Windows.DependencyProperty StateProperty = System.Windows.DependencyProperty.Register("State", typeof( VpnState), typeof(StateDot), new System.Windows.PropertyMetadata(VpnState.Disconnected));

        public VpnState State
        {
            get { return (VpnState) GetValue(StateProperty); }
            // Bindings and styles call SetValue directly and bypass this setter, so
            // PropertyChanged fires only for code that assigns State.
            set
            { 
                SetValue(StateProperty, value);
                OnPropertyChanged(nameof(State));
            }
        }

        public StateDot()
        {
            InitializeComponent();
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
