/*
 * Data-free in-process event class for the location-select click, carrying no fields.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DedicatedIp;
public class DedicatedIpSelectLocationButtonClicked : IBaseEvent;
