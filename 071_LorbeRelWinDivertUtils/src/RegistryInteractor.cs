/*
 * Thin wrapper over Microsoft.Win32 registry calls. The LocalMachine methods open the subkey under
 * HKEY_LOCAL_MACHINE on each call and dispose it afterwards. A missing subkey makes them return
 * the default value or do nothing.
 */
using Microsoft.Win32;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
	public class RegistryInteractor : IRegistryInteractor
	{
		public string Get(string keyName, string valueName, object defaultValue)
		{
			// The as cast yields null for non-string data such as a DWORD, so callers must handle
			// null even when they pass a string default.
			return Registry.GetValue(keyName, valueName, defaultValue) as string;
		}

		public void Set(string keyName, string valueName, object value)
		{
			Registry.SetValue(keyName, valueName, value);
		}

		public object LocalMachineGet(string registryPath, string registryKey, object defaultValue)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath)) {
				// Falls back to defaultValue when either the subkey or the value is absent.
				return key?.GetValue(registryKey) ?? defaultValue;
			}
		}

		public void LocalMachineCreateKey(string registryPath, string keyName, object registryValue)
		{
			using RegistryKey key = Registry.LocalMachine.CreateSubKey(registryPath, true);
			// CreateSubKey opens the key if it already exists, so writing the lock repeatedly only
			// overwrites the value.
			if (key == null)
			{
				return;
			}

			key.SetValue(keyName, registryValue);
		}

		public void LocalMachineDeleteKey(string registryPath, string keyName)
		{
			using RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath, true);
			if (key == null)
			{
				return;
			}

			// Passing false makes a missing value a no-op instead of an exception, so deleting an
			// absent lock is harmless.
			key.DeleteValue(keyName, false);
		}
	}
}
