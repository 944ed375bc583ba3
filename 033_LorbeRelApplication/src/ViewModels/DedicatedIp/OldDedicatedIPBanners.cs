/*
 * Two lookless WPF controls whose static constructors point DefaultStyleKey at their own types, so
 * each takes its template from a theme style keyed by that type.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.ViewModels.DedicatedIp;

public class OldDedicatedIPSetupBanner : Control
{
    static OldDedicatedIPSetupBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(OldDedicatedIPSetupBanner),
            new FrameworkPropertyMetadata(typeof(OldDedicatedIPSetupBanner))
        );
    }
}

public class OldDedicatedIPUpsellBanner : Control
{
    static OldDedicatedIPUpsellBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(OldDedicatedIPUpsellBanner),
            new FrameworkPropertyMetadata(typeof(OldDedicatedIPUpsellBanner))
        );
    }
}
