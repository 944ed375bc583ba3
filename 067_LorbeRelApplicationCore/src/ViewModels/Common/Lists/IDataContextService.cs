/*
 * Finds the data context of type TResult for an element within an items control.
 */
namespace LorbeRel.Application.Core.ViewModels.Common.Lists
{
    public interface IDataContextService
    {
        TResult GetDataContextByElement<TResult>(object itemsControl, object element) where TResult : class;
    }
}
