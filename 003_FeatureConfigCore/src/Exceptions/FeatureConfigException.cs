/*
 * Error raised when feature configuration cannot be interpreted, such as an unrecognized app
 * version string.
 */
using System;

namespace FeatureConfig.Core.Exceptions
{
    public class FeatureConfigException : Exception
    {
        public FeatureConfigException(string message) : base(message) { }
        public FeatureConfigException(string message, Exception innerException) : base(message, innerException) { }
    }
}
