/*
 * Raises connection intent analytics from the UI connect parameters.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Interfaces.Connection
{
    public interface IConnectionAnalyticService
    {
        Task RaiseConnectionIntentAnalytics(UiConnectParameters connectParameters);
    }
}
