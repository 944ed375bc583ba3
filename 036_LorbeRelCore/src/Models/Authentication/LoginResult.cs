/*
 * Reports a login attempt's URL and login flag; Success holds only when ResultType is Success.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public class LoginResult
    {
        public string Url { get; set; }
        public bool UserWasLoggedIn { get; set; }
        public bool Success => ResultType == ApiResultType.Success;
        public ApiResultType ResultType { get; set; }
    }
}
