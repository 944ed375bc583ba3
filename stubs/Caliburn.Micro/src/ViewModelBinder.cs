// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Binds a view to its view model: sets DataContext, attaches the view to an IViewAware model,
    /// and applies the name conventions to the view's named elements: a button whose name is a
    /// method calls it (enabled by a Can&lt;Name&gt; property when there is one), an element whose name
    /// is a property binds its usual property to it, and a content host shows the model's view.
    /// </summary>
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, DependencyObject view, object? context)
        {
            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
                foreach (var named in NamedElements(element))
                {
                    ApplyConvention(viewModel, named);
                }
            }

            if (viewModel is IViewAware viewAware)
            {
                viewAware.AttachView(view, context);
            }
        }

        /// <summary>
        /// Named elements of the view's logical tree; a nested view (a host with View.Model) is
        /// bound on its own and not searched.
        /// </summary>
        private static IEnumerable<FrameworkElement> NamedElements(FrameworkElement root)
        {
            var pending = new Stack<object>(LogicalTreeHelper.GetChildren(root).Cast<object>());
            while (pending.Count > 0)
            {
                if (pending.Pop() is not FrameworkElement element)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(element.Name))
                {
                    yield return element;
                }

                if (element.ReadLocalValue(View.ModelProperty) == DependencyProperty.UnsetValue)
                {
                    foreach (var child in LogicalTreeHelper.GetChildren(element))
                    {
                        pending.Push(child);
                    }
                }
            }
        }

        private static void ApplyConvention(object viewModel, FrameworkElement element)
        {
            var type = viewModel.GetType();
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == element.Name && !m.IsSpecialName && m.GetParameters().All(p => p.IsOptional));
            if (method != null && element is ButtonBase button)
            {
                button.Click += (_, _) =>
                {
                    // As Caliburn's actions do, a returned task runs as a coroutine: its failure or cancellation
                    // is reported to Coroutine.Completed, which logs it.
                    if (method.Invoke(viewModel, method.GetParameters().Select(p => p.DefaultValue).ToArray()) is Task task)
                    {
                        Coroutine.BeginExecute(new[] { task.AsResult() }.AsEnumerable().GetEnumerator(),
                            new CoroutineExecutionContext { Source = button, Target = viewModel });
                    }
                };
                if (type.GetProperty("Can" + element.Name) != null)
                {
                    button.SetBinding(UIElement.IsEnabledProperty, new Binding("Can" + element.Name));
                }

                return;
            }

            var property = type.GetProperty(element.Name);
            if (property == null)
            {
                return;
            }

            var path = property.Name;
            switch (element)
            {
                case TextBox:
                    // As Caliburn's convention does, a text box updates its property on each change.
                    Set(element, TextBox.TextProperty, path, property.CanWrite, UpdateSourceTrigger.PropertyChanged);
                    break;
                case ToggleButton:
                    Set(element, ToggleButton.IsCheckedProperty, path, property.CanWrite);
                    break;
                case Selector selector:
                    Set(element, ItemsControl.ItemsSourceProperty, path, false);
                    var selected = type.GetProperty("Selected" + Singular(path)) ?? type.GetProperty("Active" + Singular(path));
                    if (selected != null)
                    {
                        Set(selector, Selector.SelectedItemProperty, selected.Name, selected.CanWrite);
                    }

                    break;
                case ItemsControl:
                    Set(element, ItemsControl.ItemsSourceProperty, path, false);
                    break;
                case RangeBase:
                    Set(element, RangeBase.ValueProperty, path, property.CanWrite);
                    break;
                case TextBlock:
                    Set(element, TextBlock.TextProperty, path, false);
                    break;
                case Image:
                    Set(element, Image.SourceProperty, path, false);
                    break;
                case ContentControl when IsModel(property.PropertyType):
                    Set(element, View.ModelProperty, path, false);
                    break;
                case ContentControl:
                    Set(element, ContentControl.ContentProperty, path, false);
                    break;
                default:
                    Set(element, FrameworkElement.DataContextProperty, path, false);
                    break;
            }
        }

        private static void Set(FrameworkElement element, DependencyProperty property, string path, bool twoWay, UpdateSourceTrigger trigger = UpdateSourceTrigger.Default)
        {
            // A binding written in the view's XAML wins over the convention.
            if (BindingOperations.GetBindingBase(element, property) != null)
            {
                return;
            }

            element.SetBinding(property, new Binding(path) { Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay, UpdateSourceTrigger = trigger });
        }

        private static bool IsModel(Type type) =>
            !type.IsValueType && type != typeof(string) && !typeof(UIElement).IsAssignableFrom(type);

        private static string Singular(string name) =>
            name.EndsWith("ies", StringComparison.Ordinal) ? name[..^3] + "y" : name.EndsWith('s') ? name[..^1] : name;
    }
}
