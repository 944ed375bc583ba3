/*
 * Contract exposing one asynchronous operation that tries to set the active network interface.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

public interface IActiveNetworkInterfaceContextSetter
{
    Task TrySettingActiveNetworkInterface();
}
