/*
 * Data-free in-process event class; its type alone identifies the buy click.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DedicatedIp;

public class DedicatedIpBuyButtonClicked : IBaseEvent;
