/*
 * Holds a secret only in DPAPI-encrypted form and uses a new GUID as entropy for each instance, so
 * plaintext exists only briefly. The Create overloads turn every input type into a byte array, and
 * the private constructor encrypts it. The CreateAndDisposeSource variants then dispose or zero
 * the input, even if encryption throws. GetSecureByteArray decrypts back into a new pinned
 * SecureByteArray, locked by default, which the caller must dispose. Dispose zeroes the stored
 * entropy and ciphertext.
 */
using Melranex.SecureData.Internal;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Melranex.SecureData
{
    public class SecureValue : IDisposable
    {
        public const DataProtectionScope DefaultScope = DataProtectionScope.CurrentUser;

        private bool _disposed;
        private readonly DataProtectionScope _scope;
        private readonly byte[] _entropy;
        private readonly byte[] _secret;

        /// <summary>
        /// This is the plaintext length in bytes at creation, not the ciphertext length. For a
        /// SecureString source it is the UTF-8 byte count, not the character count.
        /// </summary>
        public int Length { get; }

        public bool Disposed => _disposed;

        private SecureValue(byte[] value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            Length = value.Length;
            _scope = scope;
            // The entropy must be kept alongside the ciphertext, because Unprotect in
            // GetSecureByteArray needs the same bytes and scope.
            _entropy = Guid.NewGuid().ToByteArray();
            _secret = ProtectedData.Protect(value, _entropy, scope);
        }

        public SecureByteArray GetSecureByteArray(bool lockMemory = true)
        {
            return new SecureByteArray(_secret, _entropy, _scope, lockMemory);
        }

        public static SecureValue CreateAndDisposeSource(SecureByteArray value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            try
            {
                return Create(value, scope);
            }
            finally
            {
                value?.Dispose();
            }
        }

        public static SecureValue CreateAndDisposeSource(SecureString value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            try
            {
                return Create(value, scope);
            }
            finally
            {
                value?.Dispose();
            }
        }

        public static SecureValue CreateAndDisposeSource(byte[] value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            try
            {
                return Create(value, scope);
            }
            finally
            {
                SecureByteArray.Zero(value);
            }
        }

        public static SecureValue Create(SecureByteArray value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            return Create(value.Buffer, scope);
        }

        /// <summary>
        /// The UTF-8 copy is zeroed in finally whether encryption succeeds or throws. If the
        /// conversion itself throws, buffer is still null and Zero returns at once.
        /// </summary>
        public static SecureValue Create(SecureString value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            byte[] buffer = null;
            try
            {
                buffer = SecureStringToBytes(value);
                return Create(buffer, scope);
            }
            finally
            {
                SecureByteArray.Zero(buffer);
            }
        }

        public static SecureValue Create(byte[] value, DataProtectionScope scope = Consts.DefaultDataProtectionScope)
        {
            return new SecureValue(value, scope);
        }

        /// <summary>
        /// Copies value.Length UTF-16 chars out of unmanaged memory and encodes them as UTF-8. It
        /// then clears the char array and frees the unmanaged copy with zeroing. For example, 'é'
        /// is one char but two bytes.
        /// </summary>
        private static byte[] SecureStringToBytes(SecureString value)
        {
            IntPtr str = IntPtr.Zero;
            char[] chars = null;
            try
            {
                str = Marshal.SecureStringToGlobalAllocUnicode(value);
                chars = new char[value.Length];
                Marshal.Copy(str, chars, 0, chars.Length);
                return Encoding.UTF8.GetBytes(chars);
            }
            finally
            {
                if (chars != null)
                    Array.Clear(chars, 0, chars.Length);
                Marshal.ZeroFreeGlobalAllocUnicode(str);
            }
        }


        /// <summary>
        /// Only an explicit Dispose zeroes the arrays. The finalizer path only marks the object as
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                SecureByteArray.Zero(_entropy);
                SecureByteArray.Zero(_secret);
            }
            _disposed = true;
        }

        ~SecureValue()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
