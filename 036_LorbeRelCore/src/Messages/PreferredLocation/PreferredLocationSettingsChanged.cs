/*
 * Event class with no members; it is not sealed, so subclasses are allowed.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.PreferredLocation;

public class PreferredLocationSettingsChanged : IBaseEvent
{
}
