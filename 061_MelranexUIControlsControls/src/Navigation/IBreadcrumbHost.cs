using System;

namespace Melranex.UI.Controls.Controls.Navigation;

/// <summary>
/// Owns the active step of a breadcrumb flow; the control calls SetReady once it listens to
/// NavigationRequested.
/// </summary>
public interface IBreadcrumbHost
{
    IBreadcrumb ActiveCrumb { get; set; }

    event EventHandler<IBreadcrumb> NavigationRequested;

    void SetReady();
}
