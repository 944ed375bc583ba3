/*
 * Tries to show the introduction popup asynchronously, and updates the settings that govern it.
 */
namespace LorbeRel.Application.UIServices.Shell;

public interface IIntroductionPopupHandler
{
    Task TryShowIntroductionPopup();
    void UpdateIntroductionPopupSettings();
}
