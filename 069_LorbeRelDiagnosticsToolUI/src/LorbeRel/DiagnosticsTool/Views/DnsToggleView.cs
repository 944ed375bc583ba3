/*
 * Shows the button panel that ButtonsView.Of builds from both DNS cache names.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class DnsToggleView : UserControl
{
    public DnsToggleView()
    {
        Content = ButtonsView.Of("EnableDnsCache", "DisableDnsCache");
    }
}
