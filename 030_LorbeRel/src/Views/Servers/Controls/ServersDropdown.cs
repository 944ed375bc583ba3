/*
 * A ComboBox subclass that adds no members or behaviour of its own.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Servers.Controls
{
    public class ServersDropdown: ComboBox
    {
    }
}
