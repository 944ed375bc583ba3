/*
 * Reuses WinDivert buffers through a stack guarded by the shared Gil lock. New pops a parked
 * buffer or allocates one, and Park returns a buffer for reuse.
 */
using MelranexDivertSharp.MelranexDivert;
using System.Collections.Generic;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
	public class PacketPool
	{
		private readonly Stack<WinDivertBuffer> _buffers = new Stack<WinDivertBuffer>(128);

		public WinDivertBuffer New()
		{
			lock (Gil.Locker)
			{
				// If more than 128 buffers are parked, for example 129, all of them are disposed
				// and a fresh buffer is returned.
				if (_buffers.Count > 128)
				{
					foreach (var winDivertBuffer in _buffers)
					{
						winDivertBuffer.Dispose();
					}
					_buffers.Clear();
				}
				if (_buffers.Count == 0)
				{
					return new WinDivertBuffer();
				}
				return _buffers.Pop();
			}
		}

		public void Park(WinDivertBuffer winDivertBuffer)
		{
			lock (Gil.Locker)
			{
				_buffers.Push(winDivertBuffer);
			}
		}
	}
}
