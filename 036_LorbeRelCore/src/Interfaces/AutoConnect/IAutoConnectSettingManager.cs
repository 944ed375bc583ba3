/*
 * Manages the set of AutoConnectType values, both as a whole array and one value at a time,
 * alongside the settings connection protocol and the suspension of auto-connect. Each change to
 * the type set carries a reason string, while a protocol change carries only the new
 * ConnectionProtocol.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectSettingManager
{
    Task SetMultipleAutoConnectType(AutoConnectType[] newTypes, string reason);

    Task<AutoConnectType[]> GetCurrentAutoConnectTypes();

    Task<ConnectionProtocol> GetSettingsConnectionProtocol();

    Task HandleProtocolChange(ConnectionProtocol newSelectedProtocol);

    void SuspendAutoConnect();

    Task SuspendAutoConnectOnManualDisconnect();

    Task ChangeListByValue(AutoConnectType autoConnectType, bool addToArray, string reason);
}
