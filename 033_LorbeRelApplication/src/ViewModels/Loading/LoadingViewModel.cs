using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Loading;

/// <summary>
/// Screen that is shown while the application is loading.
/// </summary>
public sealed class LoadingViewModel : Screen
{
}
