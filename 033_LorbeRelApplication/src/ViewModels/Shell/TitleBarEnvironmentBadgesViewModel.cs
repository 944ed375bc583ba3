/*
 * Screen for the title bar environment badges, whose two visibility flags read as false on every
 * access.
 */
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Shell;

public class TitleBarEnvironmentBadgesViewModel : Screen
{
    public bool IsMockApiStatusVisible => false;

    public bool IsLocalDnsServerStatusVisible => false;

    public TitleBarEnvironmentBadgesViewModel(IEnvironmentFacade environmentFacade)
    {
    }
}
