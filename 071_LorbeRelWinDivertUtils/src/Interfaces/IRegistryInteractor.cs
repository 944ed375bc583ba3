/*
 * Abstraction over registry access. Get and Set take full key names that include the hive, while
 * the LocalMachine members take paths relative to HKEY_LOCAL_MACHINE.
 */
namespace LorbeRel.WinDivert.Utils.Interfaces
{
	public interface IRegistryInteractor
	{
		string Get(string keyName, string valueName, object defaultValue);

		void Set(string keyName, string valueName, object value);

		object LocalMachineGet(string registryPath, string registryKey, object defaultValue);
		void LocalMachineCreateKey(string registryPath, string keyName, object registryValue);
		void LocalMachineDeleteKey(string registryPath, string keyName);
	}
}
