/*
 * Declares the two native DLL file names as constants for other code to reference.
 */
namespace Liberation.Vpn.ValsaLia.WinTun;

public class Constants
{
    public const string ValsaLiaDll = "valsaliaWinTun.dll";
    public const string WintunDll = "wintun.dll";
}
