using System.Collections.Generic;
using Melranex.UI.Controls.Controls.Navigation;

namespace Melranex.UI.Controls.History;

/// <summary>
/// Breadcrumb history: the crumbs visited, most recent last.
/// </summary>
public class BreadcrumbHistoryManager : IHistoryManager
{
    private readonly List<IBreadcrumb> _visited = new();

    public void Clear() => _visited.Clear();
}
