/*
 * In-process event without data; being raised is its whole message.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Messages.DedicatedIp;

public class ExpandDedicatedIPServerList : IBaseEvent
{

}
