/*
 * Payload-free in-process event class; the type alone carries the request.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Settings;

public class OpenGeneralSettings : IBaseEvent;
