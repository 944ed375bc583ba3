// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// View-model-first windows: locate the view, bind it, wrap it in a Window (unless it is one),
    /// activate the model while shown and deactivate it (closing) when the window closes. A model
    /// that guards closing is asked before the window may close.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        private static readonly ConditionalWeakTable<Window, object> Dialogs = new();

        internal static bool IsDialog(Window window) => Dialogs.TryGetValue(window, out _);

        public virtual async Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
        {
            var window = CreateWindow(rootModel, true, context, settings);
            await Activate(rootModel);
            return window.ShowDialog();
        }

        public virtual async Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
        {
            var window = CreateWindow(rootModel, false, context, settings);
            await Activate(rootModel);
            window.Show();
        }

        public virtual async Task ShowPopupAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
        {
            var view = ViewLocator.LocateForModel(rootModel, null, context);
            ViewModelBinder.Bind(rootModel, view, context);
            var popup = new Popup { Child = view, Placement = PlacementMode.MousePoint, AllowsTransparency = true, StaysOpen = false };
            ApplySettings(popup, settings);
            popup.Closed += async (_, _) =>
            {
                if (rootModel is IDeactivate deactivate)
                {
                    await deactivate.DeactivateAsync(true);
                }
            };
            await Activate(rootModel);
            popup.IsOpen = true;
            popup.CaptureMouse();
        }

        /// <summary>
        /// Makes the bound window for the model; the window's title follows DisplayName unless the
        /// view binds it, and the settings set window properties by name.
        /// </summary>
        protected virtual Window CreateWindow(object rootModel, bool isDialog, object? context, IDictionary<string, object>? settings)
        {
            var view = ViewLocator.LocateForModel(rootModel, null, context);
            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            ViewModelBinder.Bind(rootModel, view, context);

            if (rootModel is IHaveDisplayName && BindingOperations.GetBindingBase(window, Window.TitleProperty) == null)
            {
                window.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Source = rootModel, Mode = BindingMode.OneWay });
            }

            var owner = isDialog ? Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) : null;
            if (owner != null && !ReferenceEquals(owner, window))
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            if (isDialog)
            {
                Dialogs.AddOrUpdate(window, true);
            }

            ApplySettings(window, settings);
            Conduct(rootModel, window);
            return window;
        }

        private static async Task Activate(object rootModel)
        {
            if (rootModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }
        }

        /// <summary>
        /// Only the window's Closing and Closed events are watched here, so a model that
        /// deactivates itself with close set to true leaves its window open, unlike
        /// Caliburn.Micro's window conductor, which also listens to the model's Deactivated event
        /// and then closes the window.
        /// </summary>
        private static void Conduct(object rootModel, Window window)
        {
            var closingByModel = false;
            window.Closing += async (_, e) =>
            {
                if (closingByModel || rootModel is not IGuardClose guard || e.Cancel)
                {
                    return;
                }

                e.Cancel = true;
                if (await guard.CanCloseAsync())
                {
                    closingByModel = true;
                    window.Close();
                }
            };
            window.Closed += async (_, _) =>
            {
                if (rootModel is IDeactivate deactivate)
                {
                    await deactivate.DeactivateAsync(true);
                }
            };
        }

        private static void ApplySettings(object target, IDictionary<string, object>? settings)
        {
            foreach (var (name, value) in settings ?? new Dictionary<string, object>())
            {
                target.GetType().GetProperty(name)?.SetValue(target, value);
            }
        }
    }
}
