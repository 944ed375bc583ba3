using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Product update install result message
/// </summary>
public class UpdateInstallResultMessage : UpdateInformationMessage
{
    /// <summary>
    /// Installation result
    /// </summary>
    [JsonProperty("install_success")]
    public bool InstallSuccess { get; set; }
    
    /// <summary>
    /// Exit code from the installer process
    /// </summary>
    [JsonProperty("exit_code")]
    public int ExitCode { get; set; }
}
