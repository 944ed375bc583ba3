/*
 * Code-behind for a UserControl whose content is defined in its XAML, built by
 * InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Controls.Misc;

public partial class MeshnetTrafficRoutingInOutDisabledIcon : UserControl
{
    public MeshnetTrafficRoutingInOutDisabledIcon()
    {
        InitializeComponent();
    }
}
