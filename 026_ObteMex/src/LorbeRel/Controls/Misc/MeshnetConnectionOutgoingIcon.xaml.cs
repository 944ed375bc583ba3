/*
 * The constructor only calls InitializeComponent, so all of this icon control's appearance and
 * content come from its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Controls.Misc;

/// <summary>
/// Interaction logic for MeshnetConnectionOutgoingIcon.xaml
/// </summary>
public partial class MeshnetConnectionOutgoingIcon : UserControl
{
    public MeshnetConnectionOutgoingIcon()
    {
        InitializeComponent();
    }
}
