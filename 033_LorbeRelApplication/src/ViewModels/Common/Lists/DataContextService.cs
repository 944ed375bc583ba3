/*
 * Maps a visual element inside an ItemsControl to the item container that holds it, and from there
 * to that container's data context. It returns null when the element is not a DependencyObject or
 * no container is found.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Common.Lists;

public class DataContextService : IDataContextService
{
    public TResult GetDataContextByElement<TResult>(object itemsControl, object element)
        where TResult : class
    {
        // The as cast yields null, rather than throwing, when the data context is not a TResult.
        return GetDataContextByElement(itemsControl, element) as TResult;
    }

    public DependencyObject GetContainerByElement(object itemsControl, object element)
    {
        if (element is not DependencyObject dependencyObject)
        {
            return null;
        }

        return ItemsControl.ContainerFromElement(itemsControl as ItemsControl, dependencyObject);
    }

    private object GetDataContextByElement(object itemsControl, object element)
    {
        if (element is DependencyObject dependencyObject)
        {
            if (ItemsControl.ContainerFromElement(itemsControl as ItemsControl, dependencyObject) is FrameworkElement itemContainer)
            {
                return itemContainer.DataContext;
            }
        }

        return null;
    }
}
