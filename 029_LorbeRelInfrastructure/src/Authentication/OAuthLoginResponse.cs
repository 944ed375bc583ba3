namespace LorbeRel.Infrastructure.Authentication
{
    /// <summary>
    /// The answer to a new OAuth login request (see IOAuthFlowHandler.CreateNewLoginRequest).
    /// </summary>
    public class OAuthLoginResponse
    {
    }
}
