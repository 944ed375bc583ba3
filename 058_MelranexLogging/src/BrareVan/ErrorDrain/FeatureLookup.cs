using System;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.ErrorDrain
{
    /// <summary>
    /// The feature tagged on the exception or, for a wrapper, on the nearest inner exception that
    /// has one; otherwise "unknown".
    /// </summary>
    public class FeatureLookup : IExceptionFeature
    {
        public ExceptionFeature GetFeature(Exception exception)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e.Data[ExceptionExtensions.FeatureKey] is string name)
                    return new ExceptionFeature(name);
            }

            return new ExceptionFeature(ExceptionFeature.UnknownName);
        }
    }
}
