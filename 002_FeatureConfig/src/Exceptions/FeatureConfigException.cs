/*
 * Exception type for this library; FileGetter and ResiliencyHandler throw it, FileGetter keeping
 * the underlying failure as the inner exception.
 */
using System;

namespace FeatureConfig.Exceptions
{
    public class FeatureConfigException : Exception
    {
        public FeatureConfigException(string message) : base(message)
        {

        }

        public FeatureConfigException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
