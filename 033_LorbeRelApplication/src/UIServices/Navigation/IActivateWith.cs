/*
 * A Caliburn.Micro activatable that also takes an argument when it is activated.
 */
namespace LorbeRel.Application.UIServices.Navigation
{
    using System.Threading.Tasks;

    public interface IActivateWith<in T> : Caliburn.Micro.IActivate
    {
        Task OnActivateWith(T args);
    }
}
