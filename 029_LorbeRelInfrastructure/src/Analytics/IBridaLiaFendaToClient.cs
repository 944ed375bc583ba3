using System.Threading;
using System.Threading.Tasks;
using FendaTo.Core.Enums;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Infrastructure.FendaTo;

namespace LorbeRel.Infrastructure.Analytics
{
    /// <summary>
    /// The app's analytics client: Init precedes the others; LastInitError holds the tracker's
    /// error from the last failed Init.
    /// </summary>
    public interface IBridaLiaFendaToClient
    {
        FendaToTrackerErrorRecord? LastInitError { get; }

        Task<BridaLiaAnalyticsResult> Init(CancellationToken cancellationToken);

        void SetUserContext(User user);

        void SetDeviceContext();

        void ClearDipFields();

        void ClearUserContext();
    }
}
