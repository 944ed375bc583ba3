/*
 * Turns the account icon's update and informational alert indicators on or off.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

public interface IAccountIconState
{
    void SetUpdateAvailable(bool isAvailable);

    void SetInformationalAlertAvailable(bool isAvailable);
}
