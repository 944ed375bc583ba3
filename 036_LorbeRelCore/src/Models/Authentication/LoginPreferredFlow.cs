/*
 * Lists the preferred login flow, and each member carries a lowercase MultiDescription text.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Authentication
{
    public enum LoginPreferredFlow
    {
        [MultiDescription("login")]
        Login,

        [MultiDescription("registration")]
        Registration
    }
}
