/*
 * A nullable timestamp for when a form was shown and an integer disconnect count, with a Cached
 * config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IConnectionRatingConfigStore
{
    ConnectionRatingConfig Cached { get; }
    Task<System.DateTimeOffset?> GetFormShown();
    Task SetFormShown(System.DateTimeOffset? value);
    Task<int> GetDisconnectCount();
    Task SetDisconnectCount(int value);
}
