namespace DraviRel.Telio.Results
{
    /// <summary>
    /// Default structure for returning value of any method/function in DraviRel.Telio wrappers.
    /// Use explicit check for IsSuccess or use ValidateResultOrThrow(resultObj, nameof(myMethodForPrettyExceptions)) instead.
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public struct Result<TValue>
    {
        private TValue _value;

        public ErrorMessage ErrorMessage { get; internal set; }

        public override string ToString()
        {
            if (IsSuccess)
            {
                // Throws when a successful result holds a null reference value.
                return _value.ToString();
            }

            return $"Error: {ErrorMessage.ToString()}";
        }

        /// <summary>
        /// Main value of result object.
        /// </summary>
        /// <exception cref="ResultException">Throws if getted on fail state.</exception>
        public TValue Value
        {
            // Reading Value on a failed result throws, so check IsSuccess first or use
            // ValidateResultOrThrow.
            get
            {
                if (!IsSuccess)
                {
                    throw new ResultException(ErrorMessage);
                }
                return _value;
            }
            private set => _value = value;
        }

        /// <summary>
        /// If true you have successfull result and <see cref="Value"/> can be read.
        /// Otherwise <see cref="ErrorMessage"/> must be possible to read.
        /// </summary>
        public bool IsSuccess { get; internal set; }

        /// <summary>
        /// A default Result has IsSuccess false and a default ErrorMessage with a null Message and
        /// ErrorCode.None.
        /// </summary>
        public static Result<TValue> Ok(TValue value)
        {
            return new Result<TValue>
            {
                Value = value,
                IsSuccess = true
            };
        }

        /// <summary>
        /// Builds final object as error with error message and error code.
        /// </summary>
        public static Result<TValue> Error(string errorMessage, ErrorCode errorCode)
        {
            return new Result<TValue>
            {
                ErrorMessage = new ErrorMessage(errorMessage, errorCode),
                IsSuccess = false
            };
        }

        /// <summary>
        /// Serializes the error object to JSON so it can be deserialized back via
        /// ResultException.ToObject.
        /// </summary>
        public static Result<TValue> ErrorObject(object errorMessage, ErrorCode errorCode)
        {
            return new Result<TValue>
            {
                ErrorMessage = new ErrorMessage(errorMessage.ToJson(), errorCode),
                IsSuccess = false
            };
        }

        /// <summary>
        /// Bulids final object as error with provided error message state struct.
        /// </summary>
        public static Result<TValue> Error(ErrorMessage errorMessage)
        {
            return new Result<TValue>
            {
                ErrorMessage = errorMessage,
                IsSuccess = false
            };
        }

        /// <summary>
        /// Converts result with error on fail state to result with other Value type.
        /// </summary>
        public Result<TOtherValue> AsError<TOtherValue>()
        {
            return Result<TOtherValue>.Error(ErrorMessage);
        }

        /// <summary>
        /// Converts result to its value; throws on fail state.
        /// </summary>
        /// <param name="result"></param>
        public static implicit operator TValue(Result<TValue> result)
        {
            return result.Value;
        }
    }
}
