using System;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Results
{
    /// <summary>
    /// Special exception type for result errors. When you cannot fail and must throw this is the type.
    /// </summary>
    public class ResultException : Exception
    {
        /// <summary>
        /// Keeps the full code and message so catch blocks can branch on ErrorCode.
        /// </summary>
        public readonly ErrorMessage ErrorState;

        public ResultException(ErrorMessage errorMessage) : base(errorMessage.Message)
        {
            ErrorState = errorMessage;
        }

        /// <summary>
        /// Serializes errorMessage to JSON but passes no message to the base, so Exception.Message
        /// stays the default text.
        /// </summary>
        public ResultException(object errorMessage, ErrorCode errorCode)
        {
            ErrorState = new ErrorMessage(errorMessage, errorCode);
        }

        public ErrorCode ErrorCode => ErrorState.ErrorCode;

        /// <summary>
        /// Only works when Message holds JSON of type T, as written by the object constructor.
        /// </summary>
        public T ToObject<T>()
        {
            return ErrorState.Message.JsonToObject<T>();
        }

        public override string ToString()
        {
            return ErrorState.ToString();
        }
    }
}
