/*
 * Fetches the app's logs and user journey events as strings.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

public interface IAppLogGetterGrpc
{
    Task<string> GetAppLogs();
    Task<string> GetAppUserJourneyEvents();
}
