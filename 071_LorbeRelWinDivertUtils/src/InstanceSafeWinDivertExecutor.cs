/*
 * Runs a caller's action while WinDivert's driver ImagePath points at a given directory, then
 * writes the earlier path back. A monitor serializes callers that share one object. A timestamp
 * value under an HKEY_LOCAL_MACHINE key acts as a lock across processes. Execute sleeps while a
 * fresh stamp exists, writes its own stamp, swaps the path and runs the action. A finally block
 * then restores the path and deletes the stamp. Stamps older than ten seconds count as free, and
 * any failure surfaces as WinDivertActionException.
 */
using System;
using LorbeRel.WinDivert.Utils.Exceptions;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
	// class for backwards compatibility. this functionality can be provided with `InstanceSafeWinDivertInteractor`
	public class InstanceSafeWinDivertExecutor : IInstanceSafeWinDivertExecutor
	{
		private const string RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel";
		private const string LockKey = @"WindivertLock";

		/// <summary>
		/// Maximum age at which a lock stamp still blocks other callers; it also sets how old the
		/// default stamp is when no lock value exists.
		/// </summary>
		private readonly TimeSpan _spanForUnlock;
		private readonly IWinDivertLocator _divertLocator;
		private readonly IRegistryInteractor _registryInteractor;

		/// <summary>
		/// The ImagePath saved by PreExecute and read by PostExecute; because the two calls share
		/// it, they must both run inside _padlock.
		/// </summary>
		private string _originalLocation;

		public InstanceSafeWinDivertExecutor() : this(new WinDivertLocator(), new RegistryInteractor()) { }

		private readonly object _padlock = new object();

		public InstanceSafeWinDivertExecutor(IWinDivertLocator divertLocator, IRegistryInteractor registryInteractor)
		{
			_spanForUnlock = TimeSpan.FromSeconds(10);
			_divertLocator = divertLocator;
			_registryInteractor = registryInteractor;
		}

		[Obsolete("Method will store current reg value execute action and restore value back. This flow was changed")]
		public void Execute(Action act, string driverLocation)
		{
			try
			{
				lock (_padlock)
				{
					while (LockedForOtherInstances())
					{
						// Wait for lock to free
						System.Threading.Thread.Sleep(100);
					}

					// If act throws, PostExecute still runs, so the previous ImagePath is written
					// back and the lock value is removed.
					PreExecute(driverLocation);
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

		private void PreExecute(string driverLocation)
		{
			// The stamp is written before the path changes, so other instances that poll see the
			// lock before ImagePath is touched.
			LockForOtherInstances();
			_originalLocation = _divertLocator.StoreNewLocation(driverLocation);
		}

		private void PostExecute()
		{
			_divertLocator.RestoreLocation(_originalLocation);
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
			// With no lock value, the default is a stamp 20 seconds old (10 * -2), which the check
			// below treats as free: now minus the stamp gives 20 s, which is more than 10 s, so
			// the result is false.
			var registryValue = _registryInteractor.LocalMachineGet(RegistryPath, LockKey, DateTime.UtcNow.AddSeconds(_spanForUnlock.Seconds * -2));
			if (!DateTime.TryParse(registryValue.ToString(), out var dateTimeLock))
			{
				//ignore invalid values in registry.
				return false;
			}
			// Example: a stamp written 3 s ago gives 3 s <= 10 s, so Execute keeps sleeping in 100
			// ms steps.
			return (DateTime.UtcNow - dateTimeLock) <= _spanForUnlock;
		}
	}
}
