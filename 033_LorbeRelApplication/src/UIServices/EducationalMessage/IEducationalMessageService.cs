/*
 * Answers asynchronously whether the user should stay connected.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.EducationalMessage
{
    public interface IEducationalMessageService
    {
        Task<bool> ShouldStayConnected();
    }
}
