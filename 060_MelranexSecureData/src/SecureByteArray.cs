/*
 * Keeps plaintext bytes in a managed array that stays pinned for the object's lifetime, so its
 * address stays fixed for native calls. Both public constructors lead into the private one, which
 * pins the array and, when asked, calls VirtualLock on it. The DPAPI constructor first decrypts
 * with ProtectedData.Unprotect. Dispose overwrites the bytes through the pinned address, unlocks
 * them if they were locked, and then releases the pin. The static helpers copy a plain array into
 * a locked instance or wipe any array in place.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Melranex.SecureData
{
    public sealed class SecureByteArray : IDisposable
    {
        public const DataProtectionScope DefaultScope = DataProtectionScope.CurrentUser;

        private bool _disposed;
        private GCHandle _handle;
        private readonly uint _byteCount;
        private readonly bool _virtualLocked;
        /// <summary>
        /// This is the same array object that gets pinned, so writes through Buffer or the indexer
        /// land in the memory that Dispose wipes.
        /// </summary>
        private readonly byte[] _decryptedBuffer = null;

        #region Native methods
        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern void RtlZeroMemory(IntPtr ptr, UIntPtr cnt);

        [DllImport("kernel32.dll")]
        private static extern bool VirtualLock(IntPtr lpAddress, UIntPtr dwSize);

        [DllImport("kernel32.dll")]
        private static extern bool VirtualUnlock(IntPtr lpAddress, UIntPtr dwSize);
        #endregion

        public byte[] Buffer => _decryptedBuffer;

        public bool Disposed => _disposed;

        public byte this[int i]
        {
            get
            {
                return _decryptedBuffer[i];
            }
            set
            {
                _decryptedBuffer[i] = value;
            }
        }

        public SecureByteArray(byte[] protectedData, byte[] entropy, DataProtectionScope scope = DataProtectionScope.CurrentUser, bool lockMemory = true)
            : this(ProtectedData.Unprotect(protectedData, entropy, scope), lockMemory)
        { }

        public SecureByteArray(int length, bool lockMemory = false)
            : this(new byte[length], lockMemory)
        { }

        /// <summary>
        /// Pinning comes before locking because VirtualLock takes a raw address, and that address
        /// only stays valid while the GC cannot move the array.
        /// </summary>
        private SecureByteArray(byte[] buffer, bool lockMemory)
        {
            _decryptedBuffer = buffer;
            var count = _decryptedBuffer.Length;

            _handle = GCHandle.Alloc(_decryptedBuffer, GCHandleType.Pinned);
            _byteCount = (uint)count;
            var ptr = _handle.AddrOfPinnedObject();
            var cnt = new UIntPtr(_byteCount);
            if (lockMemory)
            {
                VirtualLock(ptr, cnt);
                _virtualLocked = true;
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            // Zeroing runs before the unlock and the pin release, while the address is still valid
            // and the pages are still locked.
            var ptr = _handle.AddrOfPinnedObject();
            var cnt = new UIntPtr(_byteCount);
            RtlZeroMemory(ptr, cnt);
            if (_virtualLocked)
            {
                VirtualUnlock(ptr, cnt);
            }
            _handle.Free();
            _disposed = true;
        }

        /// <summary>
        /// Copies into a new locked instance and then wipes the source, so the caller's array holds
        /// only zeros afterward. A null source throws when its Length is read.
        /// </summary>
        public static SecureByteArray SecureCopy(byte[] sourceBuffer)
        {
            SecureByteArray secureBuffer = new SecureByteArray(new byte[sourceBuffer.Length], true);
            Array.Copy(sourceBuffer, secureBuffer.Buffer, sourceBuffer.Length);
            Zero(sourceBuffer);
            return secureBuffer;
        }

        /// <summary>
        /// Null or empty input returns at once. Otherwise the array is pinned only for the length
        /// of the native zeroing call.
        /// </summary>
        public static void Zero(byte[] buffer)
        {
            if (buffer == null || buffer.Length < 1)
                return;

            GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                var ptr = pinnedBuffer.AddrOfPinnedObject();
                var cnt = new UIntPtr((uint)buffer.Length);
                RtlZeroMemory(ptr, cnt);
            }
            finally
            {
                pinnedBuffer.Free();
            }
        }
    }
}
