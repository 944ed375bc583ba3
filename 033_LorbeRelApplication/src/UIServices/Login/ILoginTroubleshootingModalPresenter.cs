/*
 * Declares a presenter for the login troubleshooting modal that shows or updates it for a
 * LoginStatus, closes it, and reports whether it is open.
 */
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Login;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.UIServices.Login
{
    public interface ILoginTroubleshootingModalPresenter
    {
        Task ShowModalOrUpdateModal(LoginStatus loginStatus);
        Task CloseModal();
        bool IsModalOpen();
    }
}
