/*
 * Offers an attempt to show the connection rating form.
 */
namespace LorbeRel.Application.UIServices.ConnectionRating
{
    using System.Threading.Tasks;

    public interface IConnectionRatingService
    {
        Task TryShowRatingForm();
    }
}
