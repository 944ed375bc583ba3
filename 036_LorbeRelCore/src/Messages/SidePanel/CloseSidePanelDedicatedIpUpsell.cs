/*
 * In-process event record with no data, so its type alone matters.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.SidePanel;

public record CloseSidePanelDedicatedIpUpsell : IBaseEvent;
