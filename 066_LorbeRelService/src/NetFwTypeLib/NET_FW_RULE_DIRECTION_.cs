// Stand-in for the firewall type library's rule direction values.
namespace NetFwTypeLib
{
	public enum NET_FW_RULE_DIRECTION_
	{
		NET_FW_RULE_DIR_IN = 1,
		NET_FW_RULE_DIR_OUT = 2,
		NET_FW_RULE_DIR_MAX = 3
	}
}
