/*
 * Shows the update information dialog for the given kind of content.
 */
using UpdateInfoType = LorbeRel.Application.ViewModels.Settings.Update.UpdateInfoType;
namespace LorbeRel.Application.UIServices.Update
{
    using System.Threading.Tasks;

    public interface IUpdateInfoDialogManager
    {
        Task ShowDialog(UpdateInfoType dialogContent);
    }
}
