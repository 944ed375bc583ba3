/*
 * Code-behind with no logic of its own; the constructor only builds the control's XAML-defined
 * visual tree through InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Controls.Misc;

/// <summary>
/// Interaction logic for MeshnetTrafficRoutingIncomingIcon.xaml
/// </summary>
public partial class MeshnetTrafficRoutingIncomingIcon : UserControl
{
    public MeshnetTrafficRoutingIncomingIcon()
    {
        InitializeComponent();
    }
}
