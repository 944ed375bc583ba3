/*
 * Empty Caliburn screen used as the base for server popup view models.
 */
using Caliburn.Micro;
using System.Windows;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class ServerPopup : Screen
    {
        public ServerPopup()
        {
        }
    }
}
