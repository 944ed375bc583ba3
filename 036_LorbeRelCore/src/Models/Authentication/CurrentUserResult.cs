/*
 * Holds a fetched user; Success is true only when ResultType equals ApiResultType.Success.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public class CurrentUserResult
    {
        public User User { get; set; }
        public bool Success => ResultType == ApiResultType.Success;
        public ApiResultType ResultType { get; set; }
    }
}
