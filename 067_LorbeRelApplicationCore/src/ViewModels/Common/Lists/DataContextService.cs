/*
 * Finds the bound data item behind a visual element inside an items control by locating the item
 * container that holds the element and reading its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.Core.ViewModels.Common.Lists
{
    public class DataContextService : IDataContextService
    {
        /// <summary>
        /// Returns null if the element is not a DependencyObject, no container is found, the
        /// container is not a FrameworkElement, or the DataContext is not a TResult.
        /// </summary>
        public TResult? GetDataContextByElement<TResult>(object itemsControl, object element) where TResult : class
        {
            return GetDataContextByElement(itemsControl, element) as TResult;
        }

        private DependencyObject GetContainerByElement(ItemsControl itemsControl, DependencyObject element)
        {
            return ItemsControl.ContainerFromElement(itemsControl, element);
        }

        private object? GetDataContextByElement(object itemsControl, object element)
        {
            if (element is DependencyObject dependencyObject)
            {
                // ContainerFromElement walks up from the element to the item container of that
                // control that holds it.
                if (ItemsControl.ContainerFromElement(itemsControl as ItemsControl, dependencyObject) is
                    FrameworkElement frameworkElement)
                {
                    return frameworkElement.DataContext;
                }
            }

            return null;
        }
    }
}
