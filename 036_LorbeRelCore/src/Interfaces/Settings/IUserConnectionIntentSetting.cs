/*
 * Gets and sets whether the user's last intent was to connect.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IUserConnectionIntentSetting
{
    Task<bool> GetLastUserIntentWasToConnect();
    Task SetLastUserIntentWasToConnect(bool intentWasToConnect);
}
