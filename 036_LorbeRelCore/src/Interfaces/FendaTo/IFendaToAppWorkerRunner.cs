/*
 * Starts and stops a worker given an analytics database location and toggles event sending, with
 * each call reporting success as a bool.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FendaTo;

public interface IFendaToAppWorkerRunner
{
    Task<bool> StartWorker(string analyticsDatabaseLocation, bool sendEvents);

    Task<bool> StopWorker();

    Task<bool> ToggleEventSend(bool doSentEvents);
}
