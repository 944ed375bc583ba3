/*
 * Contract for reading the WiFi control app capability's access status and asynchronously
 * requesting WiFi adapter access.
 */
using Windows.Security.Authorization.AppCapabilityAccess;
using System.Threading.Tasks;
using Windows.Devices.WiFi;

namespace LorbeRel.Infrastructure.AppCapabilities;

public interface IWiFiCapabilityFacade
{
    Task<AppCapabilityAccessStatus> CheckAccess();
    Task<WiFiAccessStatus> RequestAccessAsync();
}
