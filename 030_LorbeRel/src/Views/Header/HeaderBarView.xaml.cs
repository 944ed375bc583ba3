/*
 * User control that mirrors the application's main window state in its own WindowState dependency
 * property. It copies the state once on Initialized and then follows the window's StateChanged
 * event. If no main window exists at that point, it never subscribes and keeps the Normal default.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Views.Header
{
    /// <summary>
    ///     Interaction logic for HeaderBarView.xaml
    /// </summary>
    public partial class HeaderBarView : UserControl

    {
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register(nameof(WindowState), typeof(WindowState), typeof(HeaderBarView),
                new PropertyMetadata(WindowState.Normal));

        public HeaderBarView()
        {
            // Hooked before InitializeComponent, because loading the XAML there is what raises
            // Initialized.
            Initialized += OnInitialized;
            InitializeComponent();
        }

        public WindowState WindowState
        {
            get => (WindowState) GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }

        private void OnInitialized(object sender, System.EventArgs e)
        {
            if (System.Windows.Application.Current.MainWindow == null) return;
            WindowState = System.Windows.Application.Current.MainWindow.WindowState;
            System.Windows.Application.Current.MainWindow.StateChanged += MainWindowOnStateChanged;
        }

        /// <summary>
        /// Re-reads the state from the main window rather than from the sender.
        /// </summary>
        private void MainWindowOnStateChanged(object sender, System.EventArgs e)
        {
            if (System.Windows.Application.Current.MainWindow == null) return;
            WindowState = System.Windows.Application.Current.MainWindow.WindowState;
        }
    }
}
