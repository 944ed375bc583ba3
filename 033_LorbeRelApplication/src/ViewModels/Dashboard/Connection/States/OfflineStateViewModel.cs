/*
 * An empty Caliburn.Micro Screen with nothing beyond what Screen provides.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class OfflineStateViewModel : Screen
{
}
