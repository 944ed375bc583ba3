/*
 * Shows the button panel that ButtonsView.Of builds from DisableAuditPolicy.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class DisableAuditPolicyView : UserControl
{
    public DisableAuditPolicyView()
    {
        Content = ButtonsView.Of("DisableAuditPolicy");
    }
}
