using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class DisableAuditPolicyView : UserControl
{
    public DisableAuditPolicyView()
    {
        // Nothing in the tree names this view's controls.
    }
}
