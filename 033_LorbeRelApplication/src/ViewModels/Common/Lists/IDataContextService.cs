/*
 * Contract for finding, from an items control and an element, either the element's container or
 * its data context as a nullable reference type.
 */
using System.Windows;

namespace LorbeRel.Application.ViewModels.Common.Lists
{
    public interface IDataContextService
    {
        TResult? GetDataContextByElement<TResult>(object itemsControl, object element)
            where TResult : class;

        DependencyObject GetContainerByElement(object itemsControl, object element);
    }
}
