/*
 * Two WPF controls with no logic of their own. Each static constructor overrides the
 * DefaultStyleKey metadata, so WPF finds the control's template in a theme style keyed by the
 * control's own type rather than by Control.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.ViewModels.DedicatedIp;

public class DedicatedIPUpsellBanner : Control
{
    static DedicatedIPUpsellBanner() => DefaultStyleKeyProperty.OverrideMetadata(
        typeof(DedicatedIPUpsellBanner), new FrameworkPropertyMetadata(typeof(DedicatedIPUpsellBanner)));

    public DedicatedIPUpsellBanner()
    {
    }
}

public class DedicatedIPSetupBanner : Control
{
    static DedicatedIPSetupBanner() => DefaultStyleKeyProperty.OverrideMetadata(
        typeof(DedicatedIPSetupBanner), new FrameworkPropertyMetadata(typeof(DedicatedIPSetupBanner)));

    public DedicatedIPSetupBanner()
    {
    }
}
