using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

/// <summary>
/// Shown while file protection is off; its one action turns the feature on.
/// </summary>
public class ThreatProtectionFilesScreenDisabledViewModel : Screen
{
    private readonly IFileProtectionManager _fileProtectionManager;

    public ThreatProtectionFilesScreenDisabledViewModel(IFileProtectionManager fileProtectionManager)
    {
        _fileProtectionManager = fileProtectionManager;
    }

    public async Task TurnOn()
    {
        await _fileProtectionManager.Start(ThreatProtectionFeatureCallerOrigin.FileProtectionToggle);
    }
}
