/*
 * Manages the ImagePath value under the WinDivert service key, which names the driver file that
 * the service loads. StoreNewLocation checks that the driver file matching the process bitness
 * exists in the given directory. It then writes that file's prefixed path and returns the earlier
 * value, so RestoreLocation can write it back. GetCurrentInstallDirectory strips the prefix and
 * the file name to return the directory. GetAsService finds the service among device drivers by
 * name, ignoring case.
 */
using System;
using System.IO;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils
{
	public class WinDivertLocator : IWinDivertLocator
	{
		private readonly IRegistryInteractor _registryInteractor;
		private readonly IIOInteractor _ioInteractor;
		private readonly IServiceInteractor _serviceInteractor;
		private const string WinDivertDriverPathKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\WinDivert";
		private const string WinDivertDriverPathValue = "ImagePath";
		/// <summary>
		/// Prefix written in front of the driver path in ImagePath and removed again when reading
		/// the directory.
		/// </summary>
		private const string PathPrefix = @"\??\";

		public string ServiceName => "WinDivert";

		public WinDivertLocator() : this(new RegistryInteractor(), new IoInteractor(), new ServiceInteractor()) { }

		public WinDivertLocator(IRegistryInteractor registryInteractor, IIOInteractor ioInteractor, IServiceInteractor serviceInteractor)
		{
			_registryInteractor = registryInteractor;
			_ioInteractor = ioInteractor;
			_serviceInteractor = serviceInteractor;
		}

		/// <param name="directoryOfWindivertSys">Is the directory where 'windivert.sys' is located.</param>
		public string StoreNewLocation(string directoryOfWindivertSys)
		{
			if (string.IsNullOrWhiteSpace(directoryOfWindivertSys))
			{
				throw new ArgumentException("You should use the starting directory as a parameter where 'windivert.sys' is located.",
					nameof(directoryOfWindivertSys));
			}

			// The driver file must match the process bitness: a 64-bit process loads
			// WinDivert64.sys and a 32-bit process loads WinDivert32.sys.
			var driverName = Environment.Is64BitProcess ? "WinDivert64.sys" : "WinDivert32.sys";
			var path = _ioInteractor.Combine(directoryOfWindivertSys, driverName);
			if (!_ioInteractor.FileExists(path))
			{
				throw new InvalidOperationException("`WinDivert.sys` is not in the proper path.");
			}
			
			// A missing key or a non-string value makes Get return null, which is turned into an
			// empty string here, so the return value is never null.
			var oldData = _registryInteractor.Get(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty);
			if (oldData == null)
			{
				oldData = string.Empty;
			}
			// Example: the directory C:\tools in a 64-bit process gives an ImagePath of
			// \??\C:\tools\WinDivert64.sys.
			_registryInteractor.Set(WinDivertDriverPathKey, WinDivertDriverPathValue, $@"{PathPrefix}{path}");
			return oldData;
		}

		public void RestoreLocation(string previousLocation)
		{
			// A null previous location is written as an empty string.
			_registryInteractor.Set(WinDivertDriverPathKey, WinDivertDriverPathValue, previousLocation ?? string.Empty);
		}

		public string GetCurrentInstallDirectory()
		{
			var directory = _registryInteractor.Get(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty) ?? string.Empty;
			// Example: \??\C:\tools\WinDivert64.sys becomes C:\tools\WinDivert64.sys here, and
			// then C:\tools after Path.GetDirectoryName.
			var filteredDirectory = directory.Replace(PathPrefix, "");

			// Empty or whitespace values are returned unchanged instead of being passed to
			// Path.GetDirectoryName.
			if (string.IsNullOrWhiteSpace(filteredDirectory))
			{
				return filteredDirectory;
			}
			return Path.GetDirectoryName(filteredDirectory);
		}

		public ServiceDescriptor GetAsService() => _serviceInteractor.GetMachineDevice(
			s => string.Equals(s.ServiceName, ServiceName, StringComparison.InvariantCultureIgnoreCase));
	}
}
