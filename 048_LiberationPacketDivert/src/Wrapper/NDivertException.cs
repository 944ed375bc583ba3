/*
 * Turns native status codes into an exception whose message comes from
 * Win32ExceptionParser.GetErrorName and whose ExceptionType is reclassified for two codes. A
 * second constructor wraps a plain message with an optional inner exception.
 */
using System;
using System.ComponentModel;

namespace Liberation.PacketDivert.Wrapper
{
    public class NDivertException : Exception
    {
        public NDivertExceptionTypes ExceptionType { get; private set; }

        /// <summary>
        /// ExceptionType is first set from the argument. UpdateExceptionType then overrides it only
        /// for codes 2 and 5.
        /// </summary>
        public NDivertException(int hResult, NDivertExceptionTypes exceptionType = NDivertExceptionTypes.GeneralMessage)
            : base(Win32ExceptionParser.GetErrorName(hResult))
        {
            ExceptionType = exceptionType;
            HResult = hResult;
            UpdateExceptionType(hResult);
        }

        public NDivertException(string error, Exception exception = null, NDivertExceptionTypes exceptionType = NDivertExceptionTypes.GeneralMessage)
            : base(error, exception)
        {
            ExceptionType = exceptionType;
        }

        /// <summary>
        /// GetBaseException walks to the innermost exception, which must be a Win32Exception with
        /// native code 1115.
        /// </summary>
        public bool IsSystemShutdownInProgressException()
        {
            return GetBaseException() is Win32Exception win32Exception &&
                win32Exception.NativeErrorCode.Equals(1115);
        }

        public bool IsLayerAlreadyRegisteredException() => HResult == -1073740008;

        private void UpdateExceptionType(int hResult)
        {
            switch (hResult)
            {
                case 2:
                    ExceptionType = NDivertExceptionTypes.NDivertServiceNotRunning;
                    break;
                case 5:
                    ExceptionType = NDivertExceptionTypes.NDivertServiceLocked;
                    break;
            }
        }
    }
}
