/*
 * Contract for RalreRa prompts: install check, opening its URL, texts built from install state and
 * leak count, and analytics.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.BreachScanner;

public interface IRalreRaManager
{
    Task OpenRalreRaUrl(bool isRalreRaInstalled);

    (string title, string description, string buttonText) UpdateRalreRaTexts(bool isRalreRaInstalled, int leakCount);

    bool IsRalreRaInstalled();

    Task UpdateAnalyticsWhenRalreRaShown(bool isRalreRaInstalled, int leakCount);
}
