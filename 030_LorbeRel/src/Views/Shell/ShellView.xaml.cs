/*
 * Code-behind for the main shell window. The constructor applies a custom WindowChrome. If that
 * throws, it reports the failure with graphics driver details read through WMI and falls back to a
 * borderless window dragged by the header bar. Every close is cancelled and turned into hiding.
 * The view model shows the window again through ShowShellRequested, which is wired up on first
 * load together with foreground tracking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Views.Shell
{
    public partial class ShellView
    {
        private readonly ICrashReporting _crashReporter;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ShellView(ICrashReporting crashReporter)
        {
            InitializeComponent();
            _crashReporter = crashReporter;
            // A click anywhere this event reaches clears keyboard focus.
            MouseDown += (s, e) => { Keyboard.ClearFocus(); };
            Loaded += HookEvents;
            ObteMex.Windows.ChildWindowPlacementTracker.StartAdjustingPlacementToCenter(this);
            try
            {
                WindowChrome chrome = new WindowChrome();
                // With a 45-pixel caption height, the top 45 pixels of the window act as its title
                // bar for dragging.
                chrome.CaptionHeight = 45;
                chrome.GlassFrameThickness = new Thickness(0, 0, 0, 1);
                WindowChrome.SetWindowChrome(this, chrome);
            }
            catch (System.Exception ex)
            {
                // The report is tagged GRAPHICS DRIVER and carries details for each adapter; after
                // that, dragging is done by hand in HeaderBar_MouseMove.
                _crashReporter.SendException(ex, "GRAPHICS DRIVER", GetGraphicsDriverInformation());
                _log.Error("Desktop composition is disabled. " + ex);
                HeaderBar.MouseMove += HeaderBar_MouseMove;
                WindowStyle = WindowStyle.None;
            }
        }

        /// <summary>
        /// Queries Win32_DisplayConfiguration and numbers the results from 1, so two results give
        /// keys such as Description 1 and Description 2. A failure becomes a single entry instead
        /// of an exception, so the crash report still gets a dictionary along with any entries read
        /// before the failure.
        /// </summary>
        private Dictionary<string, object> GetGraphicsDriverInformation()
        {
            var graphicsDriverInformation = new Dictionary<string, object>();
            try
            {
                var searcher = new ManagementObjectSearcher("select * from Win32_DisplayConfiguration");
                var graphicsDriverNumber = 1;
                foreach (ManagementObject managementObject in searcher.Get())
                {
                    FindSpecificGraphicsCardInformation(managementObject, graphicsDriverInformation, graphicsDriverNumber);
                    graphicsDriverNumber++;
                }
            }
            catch (System.Exception exception)
            {
                graphicsDriverInformation.Add("Failed to read information",
                    exception.ToString());
            }

            return graphicsDriverInformation;
        }

        /// <summary>
        /// Copies only Description, DriverVersion and DisplayFrequency, each suffixed with the
        /// result number. A null property value throws on ToString, which the caller's catch turns
        /// into its failure entry, ending the scan.
        /// </summary>
        private void FindSpecificGraphicsCardInformation(ManagementObject mo,
                  Dictionary<string, object> graphicsDriverInformation, int graphicsDriverNumber)
        {
            foreach (PropertyData prop in mo.Properties)
            {
                switch (prop.Name)
                {
                    case "Description":
                        graphicsDriverInformation.Add($"Description {graphicsDriverNumber}", prop.Value.ToString());
                        break;
                    case "DriverVersion":
                        graphicsDriverInformation.Add($"Driver Version {graphicsDriverNumber}", prop.Value.ToString());
                        break;
                    case "DisplayFrequency":
                        graphicsDriverInformation.Add($"Display Frequency {graphicsDriverNumber}", prop.Value.ToString());
                        break;
                }
            }
        }

        private void HeaderBar_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A maximized window is restored to normal first, so the drag moves a
                    // normal-sized window.
                    if (WindowState == WindowState.Maximized)
                    {
                        WindowState = WindowState.Normal;
                    }

                    // DragMove throws if the left button is no longer down when it runs; the catch
                    // logs that instead of letting it escape the handler.
                    DragMove();
                }
            }
            catch (System.Exception ex)
            {
                _log.ErrorException($"Error while trying to drag view. Exception: {ex}", ex);
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any command routed to this handler is always enabled.
            e.CanExecute = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window object alive and hides it instead. base.OnClosing still
            // raises Closing, so Closing subscribers run on every hide.
            e.Cancel = true;
            base.OnClosing(e);
            Hide();
        }

        private void HookEvents(object sender, RoutedEventArgs eventArgs)
        {
            // Runs on the first Loaded, when DataContext must hold a ShellViewModel or the cast
            // throws. Unsubscribing at the end keeps later Loaded events from adding duplicate
            // handlers.
            var viewModel = (ShellViewModel)DataContext;
            Activated += (s, e) => { SetViewModelForeground(viewModel, true); };
            Deactivated += (s, e) => { SetViewModelForeground(viewModel, false); };
            // Gives the view model a callback that re-shows the hidden window.
            viewModel.ShowShellRequested = ShowActiveWindow;
            Loaded -= HookEvents;
        }

        private static void SetViewModelForeground(ShellViewModel viewModel, bool value)
        {
            viewModel.IsInForeground = value;
        }

        private void ShowActiveWindow()
        {
            Show();
            Activate();
            // After Show and Activate, a minimized window is set back to normal explicitly.
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
        }

        private void CommandBinding_CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // CloseWindow goes through OnClosing, so this button hides the window rather than
            // closing it.
            SystemCommands.CloseWindow(this);
        }

        private void CommandBinding_MaximizeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_MinimizeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_RestoreExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }
    }
}
