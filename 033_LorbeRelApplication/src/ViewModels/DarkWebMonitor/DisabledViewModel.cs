/*
 * Adds nothing to Caliburn.Micro's Screen and exists only as a separate screen type.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor;

public class DisabledViewModel : Screen
{
}
