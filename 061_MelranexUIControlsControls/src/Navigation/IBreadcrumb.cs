namespace Melranex.UI.Controls.Controls.Navigation;

/// <summary>
/// A step of a breadcrumb flow: its title and the step it was reached from.
/// </summary>
public interface IBreadcrumb
{
    string Title { get; }

    IBreadcrumb ParentCrumb { get; set; }
}
