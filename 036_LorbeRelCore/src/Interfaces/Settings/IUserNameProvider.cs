/*
 * Exposes the user name and the UserNameHash string.
 */
namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IUserNameProvider
    {
        string UserName { get; }

        string UserNameHash { get; }
    }
}
