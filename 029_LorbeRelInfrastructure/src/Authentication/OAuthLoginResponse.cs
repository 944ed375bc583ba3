namespace LorbeRel.Infrastructure.Authentication
{
    /// <summary>
    /// The answer to a new OAuth login request (see IOAuthFlowHandler.CreateNewLoginRequest).
    /// </summary>
    public class OAuthLoginResponse
    {
        /// <summary>
        /// The sign-in page the browser is sent to; empty when the request failed.
        /// </summary>
        public string Url { get; set; } = string.Empty;

        public LorbeRel.Core.Models.Authentication.ApiResultType ResultType { get; set; }

        public bool Success => ResultType == LorbeRel.Core.Models.Authentication.ApiResultType.Success;
    }
}
