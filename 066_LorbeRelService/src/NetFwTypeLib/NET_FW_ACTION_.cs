// Stand-in for the firewall type library's rule action values.
namespace NetFwTypeLib
{
	public enum NET_FW_ACTION_
	{
		NET_FW_ACTION_BLOCK = 0,
		NET_FW_ACTION_ALLOW = 1,
		NET_FW_ACTION_MAX = 2
	}
}
