/*
 * Reads and sets whether the user allows anonymous analytics data to be sent, reading
 * synchronously and setting asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Analytics;

public interface IUserDataPermissionController
{
    bool GetUserCanSendAnonymousData();

    Task SetUserCanSendAnalytics(bool canSend);
}
