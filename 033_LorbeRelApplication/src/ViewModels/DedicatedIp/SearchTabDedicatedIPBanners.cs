/*
 * Lookless WPF banner controls for the search tab. A container exposes a banner state and two
 * async commands, and separate setup and upsell banners each expose a single click command. Each
 * static constructor redirects the default style key to its own type, so the template comes from a
 * theme style. All values travel through dependency properties so that templates and bindings can
 * set them.
 */
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.ViewModels.DedicatedIp.Enums;
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.ViewModels.DedicatedIp;

public class SearchTabDedicatedIPBannerContainer : Control
{
    /// <summary>
    /// Defaults to the enum's default value, so the template must cope with that state before the binding delivers one.
    /// </summary>
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
        nameof(State),
        typeof(DedicatedIPBannersState),
        typeof(SearchTabDedicatedIPBannerContainer),
        new PropertyMetadata(default(DedicatedIPBannersState))
    );

    /// <summary>
    /// This is null until set or bound, and the getter then returns null, so templates binding to
    /// it must tolerate a missing command.
    /// </summary>
    public static readonly DependencyProperty UpsellClickedCommandProperty =
        DependencyProperty.Register(
            nameof(UpsellClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabDedicatedIPBannerContainer),
            new PropertyMetadata(null)
        );

    public static readonly DependencyProperty SetupClickedCommandProperty =
        DependencyProperty.Register(
            nameof(SetupClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabDedicatedIPBannerContainer),
            new PropertyMetadata(null)
        );

    static SearchTabDedicatedIPBannerContainer()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabDedicatedIPBannerContainer),
            new FrameworkPropertyMetadata(typeof(SearchTabDedicatedIPBannerContainer))
        );
    }

    public DedicatedIPBannersState State
    {
        // WPF bindings and XAML set the dependency property through SetValue directly, bypassing
        // this wrapper, so any logic added to the setter would not run for bound values.
        get => (DedicatedIPBannersState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public IAsyncRelayCommand UpsellClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(UpsellClickedCommandProperty);
        set => SetValue(UpsellClickedCommandProperty, value);
    }

    public IAsyncRelayCommand SetupClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(SetupClickedCommandProperty);
        set => SetValue(SetupClickedCommandProperty, value);
    }
}

public class SearchTabDedicatedIPSetupBanner : Control
{
    /// <summary>
    /// This has the same shape as the container's commands: it is registered with a null default,
    /// so the banner has no command until one is set or bound.
    /// </summary>
    public static readonly DependencyProperty ClickedCommandProperty = DependencyProperty.Register(
        nameof(ClickedCommand),
        typeof(IAsyncRelayCommand),
        typeof(SearchTabDedicatedIPSetupBanner),
        new PropertyMetadata(null)
    );

    static SearchTabDedicatedIPSetupBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabDedicatedIPSetupBanner),
            new FrameworkPropertyMetadata(typeof(SearchTabDedicatedIPSetupBanner))
        );
    }

    public IAsyncRelayCommand ClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(ClickedCommandProperty);
        set => SetValue(ClickedCommandProperty, value);
    }
}

public class SearchTabDedicatedIPUpsellBanner : Control
{
    public static readonly DependencyProperty ClickedCommandProperty = DependencyProperty.Register(
        nameof(ClickedCommand),
        typeof(IAsyncRelayCommand),
        typeof(SearchTabDedicatedIPUpsellBanner),
        new PropertyMetadata(null)
    );

    static SearchTabDedicatedIPUpsellBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabDedicatedIPUpsellBanner),
            new FrameworkPropertyMetadata(typeof(SearchTabDedicatedIPUpsellBanner))
        );
    }

    /// <summary>
    /// Registration fixes the property type to IAsyncRelayCommand, and SetValue rejects values of
    /// another type, so the cast only ever sees null or a command.
    /// </summary>
    public IAsyncRelayCommand ClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(ClickedCommandProperty);
        set => SetValue(ClickedCommandProperty, value);
    }
}
