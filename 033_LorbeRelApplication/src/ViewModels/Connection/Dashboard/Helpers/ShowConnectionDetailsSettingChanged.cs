/*
 * A payload-free in-process event: handlers learn only that it was raised, not any new value.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers;

public class ShowConnectionDetailsSettingChanged : IBaseEvent
{
}
