using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class EnableAuditPolicyView : UserControl
{
    public EnableAuditPolicyView()
    {
        // Nothing in the tree names this view's controls.
    }
}
