using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Flare.Net.Utility
{
    internal static class HttpClientExtensions
    {
        private const int Attempts = 3;

        /// <summary>
        /// GetStringAsync tried up to three times, one second apart, on a failed request or a
        /// timeout; the last failure reaches the caller.
        /// </summary>
        public static async Task<string> ResilientGetStringAsync(this HttpClient httpClient, string url)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return await httpClient.GetStringAsync(url);
                }
                catch (Exception ex) when (attempt < Attempts && (ex is HttpRequestException || ex is TaskCanceledException))
                {
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
            }
        }
    }
}
