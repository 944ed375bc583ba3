using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using BrareVan.LorbeRel.Security.Contracts.UserProduct;

namespace LorbeRel.Infrastructure.UserProducts;

/// <summary>
/// The signed-in user's product statuses from the account API, with the user's token. The path
/// (v1/users/products) is inferred, and the body is read under the model's own property names. A
/// failed request answers null, which the product status checker only logs.
/// </summary>
public class UserProductsStatusProvider : IUserProductsStatusProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserProductsStatusProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserProductStatus?> GetProductStatuses() =>
        (await _httpRequestProcessor.Execute<UserProductStatus>(
                HttpRequestCommandFactory.CreateAuthorized("v1/users/products", HttpMethod.Get))
            .ConfigureAwait(false)).Data;
}
