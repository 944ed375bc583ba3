/*
 * A tooltip with its own default style that, each time its template is applied, looks up the part
 * named "ToolTipBorder" and exposes it through ToolTipBorder, which stays null when the template
 * lacks a Border by that name.
 */
using System.Windows;
using System.Windows.Controls;
using ToolTipInternal = System.Windows.Controls.ToolTip;

namespace Melranex.UI.Controls.Controls.Tooltip;

/// <summary>
/// Summary: Custom tooltip.
/// </summary>
public class ToolTip : ToolTipInternal
{
  static ToolTip()
  {
    DefaultStyleKeyProperty.OverrideMetadata(
      typeof(ToolTip),
      new FrameworkPropertyMetadata(typeof(ToolTip)));
  }

  private const string BorderName = "ToolTipBorder";

  /// <summary>
  /// Border for tool tip
  /// </summary>
  public Border ToolTipBorder { get; private set; }

  public override void OnApplyTemplate()
  {
    ToolTipBorder = Template.FindName(BorderName, this) as Border;

    base.OnApplyTemplate();
  }
}
