/*
 * Empty base screen that the dedicated-IP server popup derives from.
 */
using System.Windows;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class ServerPopup : Screen
    {
    }
}
