/*
 * Declares one cancellable asynchronous call that updates user product status.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.UserProducts;

public interface IUserProductStatusChecker
{
    Task UpdateUserProductStatus(CancellationToken ct);
}
