using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.UIServices.Navigation.Disposal;
using LorbeRel.Application.UIServices.Navigation.Resolver;
using LorbeRel.Application.ViewModels.NavigationCallbacks;
using LorbeRel.Application.ViewModels.Shell;

namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// Shows screens in the shell, by view model name or instance, and resolves in-app URIs: the first
/// segment names a shell screen ("/Main", "/Login", "/Loading", ...); "/Main/..." and the URIs main
/// zone tabs registered are handed to the main screen as a NavigationRequested.
/// </summary>
internal class NavigationService : INavigationService, INavigator
{
    private const string MainZoneKey = "Main";

    /// <summary>
    /// Shell screens reached by the first URI segment, mapped to their view model names.
    /// </summary>
    private static readonly Dictionary<string, string> ShellScreens = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Login"] = "LoginViewModel",
        // The login view shows the no-network state itself.
        ["NoNetLogin"] = "LoginViewModel",
        ["Loading"] = "LoadingViewModel",
        ["Closing"] = "ClosingViewModel",
        // The leap onboarding screens the start's onboarding handler waits on (their finish
        // announces LeapOnboardingCompleted).
        ["Onboarding"] = "LorbeRel.Application.ViewModels.LeapOnboarding.MainViewModel",
    };

    private readonly IViewModelResolver _viewModelResolver;
    private readonly IViewModelDisposer _viewModelDisposer;
    private readonly IHistoryRepository _historyRepository;
    private readonly Lazy<IShellViewModel> _shell;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<NavigationService> _log;
    private readonly List<(IMainZone Zone, NavigationOptions Options)> _registrations = [];
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private Screen? _current;

    public NavigationService(
        IViewModelResolver viewModelResolver,
        IViewModelDisposer viewModelDisposer,
        IHistoryRepository historyRepository,
        Lazy<IShellViewModel> shell,
        IEventFacade eventFacade,
        ILogger<NavigationService> log)
    {
        _viewModelResolver = viewModelResolver;
        _viewModelDisposer = viewModelDisposer;
        _historyRepository = historyRepository;
        _shell = shell;
        _eventFacade = eventFacade;
        _log = log;
    }

    public async Task NavigateTo(string viewName)
    {
        var result = _viewModelResolver.ResolveByName(viewName);
        await Show(result.ViewModel, viewName);
        _viewModelDisposer.SaveForDisposal(result);
    }

    public async Task NavigateTo<T>(string viewName, T arg)
    {
        var result = _viewModelResolver.ResolveByName(viewName);
        await Show(result.ViewModel, viewName);
        _viewModelDisposer.SaveForDisposal(result);

        // The screen is shown first, so it is already active when it receives its argument.
        if (result.ViewModel is IActivateWith<T> activateWith)
        {
            await activateWith.OnActivateWith(arg);
        }
        else if (result.ViewModel is IAlwaysActivateWith<T> alwaysActivateWith)
        {
            await alwaysActivateWith.OnActivateWith(arg);
        }
    }

    public Task NavigateTo(object viewModelInstance)
    {
        if (viewModelInstance is not Screen screen)
        {
            throw new ArgumentException($"{viewModelInstance?.GetType().Name} is not a screen", nameof(viewModelInstance));
        }

        return Show(screen, screen.GetType().Name);
    }

    public void RegisterForNavigation(IMainZone zone, NavigationOptions navigationOptions)
    {
        lock (_registrations)
        {
            _registrations.Add((zone, navigationOptions));
        }
    }

    public async Task Navigate(NavigationUri uri, CancellationToken ct = default)
    {
        var segments = uri.Segments;
        if (segments.Length == 0)
        {
            _log.LogWarning("Navigation to an empty uri ignored");
            return;
        }

        if (string.Equals(segments[0], MainZoneKey, StringComparison.OrdinalIgnoreCase))
        {
            await NavigateToMain(uri, ct);
            return;
        }

        if (ShellScreens.TryGetValue(segments[0], out var viewName))
        {
            if (string.Equals(segments[0], "Onboarding", StringComparison.OrdinalIgnoreCase)
                && uri.Query.Contains("promotional=true", StringComparison.OrdinalIgnoreCase))
            {
                viewName = "LorbeRel.Application.ViewModels.OnboardingPromotional.MainViewModel";
            }

            await NavigateTo(viewName);
            return;
        }

        // A tab a module registered is reached through the main screen.
        if (IsRegisteredTab(uri))
        {
            await NavigateToMain(uri, ct);
            return;
        }

        // Otherwise the segment names a view model ("Updating" is UpdatingViewModel); a name no
        // screen has is left to the main screen, which matches it against its tabs.
        try
        {
            await NavigateTo(segments[0]);
        }
        catch (InvalidOperationException e)
        {
            _log.LogInformation("{Uri} names no screen ({Message}); handing it to the main screen", uri.Value, e.Message);
            await NavigateToMain(uri, ct);
        }
    }

    private async Task NavigateToMain(NavigationUri uri, CancellationToken ct)
    {
        await _eventFacade.PublishAsync(new ShellZoneActivationRequested { ZoneId = MainZoneKey, Show = true }, ct);
        _historyRepository.Add(MainZoneKey);

        // "/Main?defaultTab=x" opens tab x, as "/Main/x" does.
        var tab = uri.Query
            .Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2))
            .Where(p => p.Length == 2 && p[0].Equals("defaultTab", StringComparison.OrdinalIgnoreCase))
            .Select(p => p[1])
            .FirstOrDefault();
        var target = tab != null ? new NavigationUri("/" + MainZoneKey + "/" + tab) : uri;

        // Anything beyond "/Main" itself is a tab for the main screen to open.
        var targetSegments = target.Segments;
        if (targetSegments.Length > 1
            || (targetSegments.Length == 1 && !string.Equals(targetSegments[0], MainZoneKey, StringComparison.OrdinalIgnoreCase)))
        {
            await _eventFacade.PublishAsync(new NavigationRequested { Source = nameof(NavigationService), Uri = target }, ct);
        }
    }

    private bool IsRegisteredTab(NavigationUri uri)
    {
        lock (_registrations)
        {
            return _registrations.Any(r => r.Options.Uri.IsMatch(uri));
        }
    }

    private async Task Show(Screen screen, string name)
    {
        await _semaphore.WaitAsync();
        try
        {
            var previous = _current;
            await _shell.Value.ActivateItemAsync(screen);
            _current = screen;
            _historyRepository.Add(name);

            if (previous != null && previous != screen && previous is IOnNavigatedFrom navigatedFrom)
            {
                await navigatedFrom.OnNavigatedFrom();
            }

            if (screen is IOnNavigatedTo navigatedTo)
            {
                await navigatedTo.OnNavigatedTo();
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }
}
