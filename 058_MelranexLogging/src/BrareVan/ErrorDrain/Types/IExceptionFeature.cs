using System;

namespace BrareVan.ErrorDrain.Types
{
    /// <summary>
    /// Finds the product feature an exception belongs to.
    /// </summary>
    public interface IExceptionFeature
    {
        ExceptionFeature GetFeature(Exception exception);
    }
}
