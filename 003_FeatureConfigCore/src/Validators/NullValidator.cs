using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Core.Validators
{
    /// <summary>
    /// One overload for each level of the DTO tree; the message names the type that was null.
    /// </summary>
    public class NullValidator
    {
        /// <summary>
        /// Validates that object is not null
        /// </summary>
        /// <param name="obj"></param>
        public void NotNull(FeatureConfigDto obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(FeatureConfigDto)} is null");
            }
        }

        /// <summary>
        /// Validates that object is not null
        /// </summary>
        /// <param name="obj"></param>
        public void NotNull(ConfigDto[] obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(ConfigDto)} array is null");
            }
        }

        /// <summary>
        /// Validates that object is not null
        /// </summary>
        /// <param name="obj"></param>
        public void NotNull(SettingDto[] obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(SettingDto)} array is null");
            }
        }
    }
}
