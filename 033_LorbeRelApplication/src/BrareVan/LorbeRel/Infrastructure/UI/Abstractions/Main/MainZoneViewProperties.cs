/*
 * Layout settings for a main tab view: a weight, an automation id, and docking that defaults to
 * Dock.Top.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public class MainZoneViewProperties
{
    public int Weight { get; set; }

    public string AutomationId { get; set; } = string.Empty;

    public Dock Docking { get; set; } = Dock.Top;
}
