/*
 * A window base class that, when created while another window is the application's main window,
 * takes that window as its owner and focuses it again on closing. On the first activation it
 * centers itself, using the template's shadowed border part when the template has one and
 * otherwise falling back to centering on the owner.
 */
using System;
using System.Windows;
using Melranex.UI.Controls.Helpers;
using Application = System.Windows.Application;
using Border = System.Windows.Controls.Border;

namespace Melranex.UI.Controls.Window;

public class MelranexWindow : System.Windows.Window
{
  private const string BorderWithShadow = "BorderWithShadow";
  private bool _isLocationSet;

  static MelranexWindow()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(MelranexWindow), new FrameworkPropertyMetadata(typeof(MelranexWindow)));
  }

  public bool AlignToCenter { get; set; } = true;

  public MelranexWindow()
  {
    // A window that is itself the main window, or that is created with no main window yet, gets no
    // owner and no closing handler.
    if (Application.Current.MainWindow != this && Application.Current.MainWindow != null)
    {
      Owner = Application.Current.MainWindow;

      Closing += (sender, args) => 
      {
        Owner.Focus();
      };
    }
  }

  protected override void OnActivated(EventArgs e)
  {
    base.OnActivated(e);

    // The flag makes positioning run only on the first activation, so reactivating the window
    // never moves it again.
    if (_isLocationSet)
    {
      return;
    }

    var mainBorder = Template.FindName(BorderWithShadow, this) as Border;
    if (mainBorder != null)
    {
      PanelPlacementCalculator.CenterWindowWithShadow(mainBorder, this);
    }
    else
    {
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }

    _isLocationSet = true;
  }
}
