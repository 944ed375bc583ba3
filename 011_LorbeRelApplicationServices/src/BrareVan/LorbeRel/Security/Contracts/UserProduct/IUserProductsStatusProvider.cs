/*
 * Fetches the user's product statuses asynchronously; the result may be null.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

namespace BrareVan.LorbeRel.Security.Contracts.UserProduct;

public interface IUserProductsStatusProvider
{
    Task<UserProductStatus?> GetProductStatuses();
}
