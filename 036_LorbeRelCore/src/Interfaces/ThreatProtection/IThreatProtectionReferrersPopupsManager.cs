using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// The open referrer details popups, one per referrer id.
    /// </summary>
    public interface IThreatProtectionReferrersPopupsManager
    {
        void ShowReferrerDetailsPopup(Referrer referrer);
        void CloseReferrerDetailsPopup(int referrerId);
        void CloseAllReferrerDetailsPopups();
        int[] GetOpenPopupsReferrersIds();
        void UpdateReferrerPopupDetails(int id, bool isBlocked);
    }
}
