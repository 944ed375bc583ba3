/*
 * Payload-free in-process event whose type alone carries its meaning.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DarkWebMonitor;

public record DisplayDarkWebMonitor : IBaseEvent;
