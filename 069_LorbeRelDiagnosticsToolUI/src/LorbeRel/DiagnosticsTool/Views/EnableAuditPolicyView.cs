/*
 * Shows the button panel that ButtonsView.Of builds from EnableAuditPolicy.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class EnableAuditPolicyView : UserControl
{
    public EnableAuditPolicyView()
    {
        Content = ButtonsView.Of("EnableAuditPolicy");
    }
}
