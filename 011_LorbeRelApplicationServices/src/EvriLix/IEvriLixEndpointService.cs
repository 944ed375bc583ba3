/*
 * Contract for opening cloud-storage pages in the browser; IsLearnMoreEndpointDeclared lets
 * callers hide the learn-more entry when OpenLearnMore would do nothing.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

namespace LorbeRel.Application.Services.EvriLix;

public interface IEvriLixEndpointService
{
    Task OpenLearnMore();

    Task<bool> IsLearnMoreEndpointDeclared();

    Task OpenCloud(EvriLixProductStatus evriLixProductStatus, bool shouldAddOpenCloudUtm = true);

    Task AddFiles(EvriLixProductStatus evriLixProductStatus);
}
