/*
 * Contract answering whether the cloud-storage tab should be shown.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.EvriLix;

public interface IEvriLixTabVisibilityChecker
{
    Task<bool> ShouldShowEvriLixTab();
}
