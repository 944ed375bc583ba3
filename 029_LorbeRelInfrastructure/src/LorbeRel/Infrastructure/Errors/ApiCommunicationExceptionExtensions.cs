using System;
using System.Net.Http;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Infrastructure.Errors
{
    public static class ApiCommunicationExceptionExtensions
    {
        /// <summary>
        /// True for a failure of talking to the API: an API error or unreadable answer, or any HTTP
        /// transport failure (including its subclasses, such as a blocked endpoint).
        /// </summary>
        public static bool IsApiCommunicationException(this Exception exception)
        {
            return exception.IsLorbeRelApiException() || exception is HttpRequestException;
        }
    }
}
