/*
 * Lists login redirect flows, and Default is 0, with each member carrying a lowercase
 * MultiDescription text.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Authentication
{
    public enum LoginRedirectFlow
    {
        [MultiDescription("default")]
        Default,

        [MultiDescription("checkout")]
        Checkout
    }
}
