using System;

namespace BrareVan.LorbeRel.NetworkConfiguration.Results
{
    /// <summary>
    /// A value on success, or the error that stopped it. Value may only be read on success.
    /// </summary>
    public struct Result<TValue>
    {
        private TValue _value;

        public ErrorMessage ErrorMessage { get; private set; }

        public bool IsSuccess { get; private set; }

        public TValue Value
        {
            get
            {
                if (!IsSuccess)
                {
                    throw new InvalidOperationException(ErrorMessage?.Message);
                }

                return _value;
            }
            private set => _value = value;
        }

        public static Result<TValue> Ok(TValue value) => new() { Value = value, IsSuccess = true, ErrorMessage = ErrorMessage.Ok };

        public static Result<TValue> Error(string errorMessage, ErrorCode errorCode) => new() { ErrorMessage = new ErrorMessage(errorMessage, errorCode) };
    }
}
