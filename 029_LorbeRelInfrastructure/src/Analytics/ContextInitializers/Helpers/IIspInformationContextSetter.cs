/*
 * Contract for writing ISP details to the analytics context, either fetched by the implementer or
 * passed in by the caller.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers
{
    public interface IIspInformationContextSetter
    {
        Task TrySettingIspInformation();

        void TrySettingIspInformation(IpInsightsInformation ipInsightsInformation);
    }
}
