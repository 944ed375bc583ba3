/*
 * Builds a FirewallException message from the failing WFP function's name and its Win32 error or
 * HRESULT, printed as eight hex digits.
 */
using Vanara.PInvoke;

namespace Liberation.Network.Firewall.WFP
{
  public class WFPException : FirewallException
  {
    public WFPException(string method, Win32Error err) : base(string.Format("WFP function {0} returned Win32Error 0x{1:X8}", method, err)) { }

    public WFPException(string method, HRESULT hr) : base(string.Format("WFP function {0} returned HRESULT 0x{1:X8}", method, hr.Code)) { }
  }
}
