/*
 * Lists the error categories carried by ErrorMessage; None is the first member, value 0, so it is
 * also the default of an unset ErrorCode.
 */
namespace DraviRel.Telio.Results
{
    public enum ErrorCode
    {
        None,
        CommandLine,
        TelioMethodCall,
        DllLoad,
        MagicDns,
        TelioConnect,
        WmiCall,
        RegistryFallback,
        DnsSetupError,
        IpSetupError,
        CommandExecutionError,
        TelioMethodError,
        WriteError,
        MeshnetPeerIpFormat,
        SettingAdapterIpFailed,
        SetAdapterDnsFailed
    }
}
