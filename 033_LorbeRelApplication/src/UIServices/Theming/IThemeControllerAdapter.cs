/*
 * Applies the given theme and finishes asynchronously.
 */
namespace LorbeRel.Application.UIServices.Theming
{
    using Melranex.UI.Controls.Theming;
    using System.Threading.Tasks;

    public interface IThemeControllerAdapter
    {
        Task SetTheme(Theme theme);
    }
}
