using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Loading
{
    /// <summary>
    /// Screen that is displayed while the application is closing.
    /// </summary>
    public sealed class ClosingViewModel : Screen
    {
    }
}
