using System.Threading.Tasks;

namespace LorbeRel.Application.Services.EvriLix;

/// <summary>
/// Tells whether the EvriLix feature is turned on for this user.
/// </summary>
public interface IEvriLixAbTestingGroupManager
{
    Task<bool> IsEvriLixEnabled();
}
