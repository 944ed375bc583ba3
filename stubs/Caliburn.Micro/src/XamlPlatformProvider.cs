// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Runs Core's Execute and Screen hooks on the WPF dispatcher, and closes a screen's window
    /// (with its dialog result) or popup when the screen asks to close.
    /// </summary>
    public class XamlPlatformProvider : IPlatformProvider
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public bool InDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public bool PropertyChangeNotificationsOnUIThread => true;

        public void BeginOnUIThread(System.Action action) => _dispatcher.BeginInvoke(action);

        public void OnUIThread(System.Action action)
        {
            if (_dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public Task OnUIThreadAsync(Func<Task> action) =>
            _dispatcher.CheckAccess() ? action() : _dispatcher.InvokeAsync(action).Task.Unwrap();

        /// <summary>
        /// This stub returns the view unchanged, unlike Caliburn.Micro, which walks up from a view
        /// marked as generated to the first view that is not.
        /// </summary>
        public object GetFirstNonGeneratedView(object view) => view;

        public void ExecuteOnFirstLoad(object view, Action<object> handler)
        {
            if (view is not FrameworkElement element)
            {
                return;
            }

            if (element.IsLoaded)
            {
                handler(element);
                return;
            }

            RoutedEventHandler? loaded = null;
            loaded = (_, _) =>
            {
                element.Loaded -= loaded;
                handler(element);
            };
            element.Loaded += loaded;
        }

        public void ExecuteOnLayoutUpdated(object view, Action<object> handler)
        {
            if (view is not FrameworkElement element)
            {
                return;
            }

            EventHandler? updated = null;
            updated = (_, _) =>
            {
                element.LayoutUpdated -= updated;
                handler(element);
            };
            element.LayoutUpdated += updated;
        }

        public Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult)
        {
            if (viewModel is IChild { Parent: IConductor conductor })
            {
                return ct => conductor.CloseItemAsync(viewModel, ct);
            }

            foreach (var view in views)
            {
                var window = view as Window ?? (view is DependencyObject d ? Window.GetWindow(d) : null);
                if (window != null)
                {
                    return _ =>
                    {
                        if (dialogResult != null && WindowManager.IsDialog(window))
                        {
                            window.DialogResult = dialogResult;
                        }
                        else
                        {
                            window.Close();
                        }

                        return Task.CompletedTask;
                    };
                }

                if (view is FrameworkElement { Parent: Popup popup })
                {
                    return _ =>
                    {
                        popup.IsOpen = false;
                        return Task.CompletedTask;
                    };
                }
            }

            return _ => Task.CompletedTask;
        }
    }
}
