/*
 * Watches for IP address changes on Windows and calls AddrChangedEvent from a dedicated thread.
 * The constructor starts that thread at once. Each pass of the thread asks Iphlpapi to signal the
 * first auto-reset event on the next change, then waits on both events. A change fires the
 * callback, and the stop event ends the loop. Stop sets that event and joins the thread, so Start
 * can safely replace a running watcher.
 */
using System.Threading;
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Nat.NetworkNotifications
{
	// https://social.msdn.microsoft.com/Forums/vstudio/en-US/249efb7b-a7e7-44c2-a23e-b1817759d603/how-to-get-notification-when-ip-address-changes-in-allsilverlight?forum=Offlineapps
	public class NetworkInterfacesNotifier
	{
		/// <summary>
		/// ERROR_IO_PENDING: the only result meaning the asynchronous registration was accepted.
		/// </summary>
		private const uint ErrorIoPending = 997;

		[DllImport("Iphlpapi.dll", SetLastError = true)]
		private static extern uint NotifyAddrChange(ref IntPtr handle, ref NativeOverlapped overlapped);

		/// <summary>
		/// Index order matters: WaitAny returns 0 for an address change and 1 for a stop request.
		/// </summary>
		private readonly WaitHandle[] _mAoEvents =
		{
			new AutoResetEvent(false),
			new AutoResetEvent(false)
		};

		internal Action AddrChangedEvent;

		private readonly NatConfiguration _natConfiguration;
		private Thread _theThread;

		public NetworkInterfacesNotifier(NatConfiguration natConfiguration)
		{
			_natConfiguration = natConfiguration;
			_theThread = null;
			Start();
		}

		~NetworkInterfacesNotifier()
		{
			Stop();
		}

		private AutoResetEvent AddrChangeEvent => (AutoResetEvent)_mAoEvents[0];
		private AutoResetEvent StopEvent => (AutoResetEvent)_mAoEvents[1];

		public void Start()
		{
			// Stopping any previous thread first keeps at most one watcher thread waiting on the
			// shared events.
			Stop();
			_theThread = new Thread(ThreadProc)
			{
				Name = "NetworkInterfacesNotifier"
			};
			_theThread.Start();
		}

		public void Stop()
		{
			if (_theThread == null || !_theThread.IsAlive)
			{
				return;
			}
			StopEvent.Set();
			_theThread.Join();
		}

		private void ThreadProc()
		{
			NativeOverlapped overlapped = new NativeOverlapped();
			IntPtr handle = IntPtr.Zero;

			overlapped.EventHandle = AddrChangeEvent.SafeWaitHandle.DangerousGetHandle();

			// The loop also ends when the forward thread stops running, but only after the current
			// wait returns.
			while (_natConfiguration.Running.IsForwardThreadRunning)
			{
				var result = NotifyAddrChange(ref handle, ref overlapped);

				if (result != ErrorIoPending)
				{
					throw new Exception("Failed to register for notification. " + result);
				}

				// Any index other than 0 comes from StopEvent.
				if (WaitHandle.WaitAny(_mAoEvents) != 0)
					break;

				AddrChangedEvent?.Invoke();

				// Pausing 200 ms before re-registering lets a burst of related changes pass before
				// the next notification.
				Thread.Sleep(200);
			}
		}
	}
}
