/*
 * Contract for a context source that sets itself up asynchronously through Initialize.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers;

public interface IAnalyticsContextInitializer
{
    Task Initialize();
}
