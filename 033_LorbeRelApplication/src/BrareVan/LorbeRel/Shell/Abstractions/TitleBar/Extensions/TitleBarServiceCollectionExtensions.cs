using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Extensions;

public static class TitleBarServiceCollectionExtensions
{
    /// <summary>
    /// Makes T the title bar's search box; T itself must be registered too.
    /// </summary>
    public static IServiceCollection AddTitleBarSearch<T>(this IServiceCollection services)
        where T : class, ITextInputDataContext
        => services.AddSingleton<ITextInputDataContext>(provider => provider.GetRequiredService<T>());
}
