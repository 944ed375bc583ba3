/*
 * Serializes WinDivert work within one object with a monitor, and across processes with a
 * timestamp value under an HKEY_LOCAL_MACHINE key. ExecuteAction waits until the registry stamp is
 * missing or older than ten seconds, then writes a new stamp. It points WinDivert's ImagePath at
 * the given directory and runs the action. Afterwards it only deletes the stamp and leaves the new
 * path in place. RemoveWinDivert takes the same lock, clears ImagePath and uninstalls the
 * WinDivert device service. Any failure is rethrown as WinDivertActionException.
 */
using System;
using System.ServiceProcess;
using LorbeRel.WinDivert.Utils.Exceptions;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
	public class InstanceSafeWinDivertInteractor : IInstanceSafeWinDivertInteractor
	{
		private const string RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
		private const string LockKey = @"WindivertLock";

		/// <summary>
		/// Stamps younger than this block other callers; older stamps are treated as abandoned and
		/// ignored.
		/// </summary>
		private readonly TimeSpan _maxSpanForUnlock;
		private readonly IWinDivertLocator _divertLocator;
		private readonly IRegistryInteractor _registryInteractor;
		private readonly IServiceInteractor _serviceInteractor;

		public InstanceSafeWinDivertInteractor() : this(new WinDivertLocator(), new RegistryInteractor(), new ServiceInteractor()) { }

		private readonly object _padlock = new object();

		public InstanceSafeWinDivertInteractor(
			IWinDivertLocator divertLocator,
			IRegistryInteractor registryInteractor,
			IServiceInteractor serviceInteractor)
		{
			_maxSpanForUnlock = TimeSpan.FromSeconds(10);
			_divertLocator = divertLocator;
			_registryInteractor = registryInteractor;
			_serviceInteractor = serviceInteractor;
		}

		public void ExecuteAction(Action act, string driverLocation)
		{
			try
			{
				lock (_padlock)
				{
					while (LockedForOtherInstances())
					{
						// Wait for the lock to be freed.
						System.Threading.Thread.Sleep(100);
					}

					PreExecute(driverLocation);
					// If act throws, the lock value is still deleted.
					try
					{
						act.Invoke();
					}
					finally
					{
						PostExecute();
					}
				}
			}
			catch (Exception e)
			{
				throw new WinDivertActionException("Failure executing win divert action", e);
			}
		}

		public void RemoveWinDivert()
		{
			try
			{
				lock (_padlock)
				{
					while (LockedForOtherInstances())
					{
						// Wait for the lock to be freed.
						System.Threading.Thread.Sleep(100);
					}
					// Unlocking is the last step here rather than in a finally block, so if an
					// earlier step throws, other instances wait until the stamp is ten seconds
					// old.
					LockForOtherInstances();

					// Writes an empty ImagePath before the device service is uninstalled.
					_divertLocator.RestoreLocation(string.Empty);
					_serviceInteractor.RemoveDevice(_divertLocator.ServiceName);
					UnlockForOtherInstances();
				}
			}
			catch (Exception e)
			{
				throw new WinDivertActionException("Failure removing WinDivert", e);
			}
		}

		private void PreExecute(string driverLocation)
		{
			LockForOtherInstances();
			_divertLocator.StoreNewLocation(driverLocation);
		}

		private void PostExecute()
		{
			UnlockForOtherInstances();
		}

		private void LockForOtherInstances()
		{
			_registryInteractor.LocalMachineCreateKey(RegistryPath, LockKey, DateTime.UtcNow);
		}

		private void UnlockForOtherInstances()
		{
			_registryInteractor.LocalMachineDeleteKey(RegistryPath, LockKey);
		}

		private bool LockedForOtherInstances()
		{
			// With no lock value, the default is a stamp 20 seconds old (10 * -2), so the check
			// below returns false and callers proceed.
			var registryValue = _registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_maxSpanForUnlock.Seconds * -2));
			if (!DateTime.TryParse(registryValue.ToString(), out var dateTimeLock))
			{
				//ignore invalid values in registry.
				return false;
			}

			// Example: a stamp written 4 s ago gives 4 s <= 10 s, so callers keep sleeping in 100
			// ms steps.
			return DateTime.UtcNow - dateTimeLock <= _maxSpanForUnlock;
		}
	}

}
