/*
 * Declares an asynchronous lookup that returns a URL string for a given product status from the
 * user contracts.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using Contracts = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;

namespace LorbeRel.Application.Services.EvriLix;

public interface IEvriLixUrlProvider
{
    Task<string> GetEvriLixUrl(Contracts.UserProduct.EvriLixProductStatus evriLixProductStatus);
}
