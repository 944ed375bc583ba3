namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// The client's name for the in-process <see cref="BrareVan.Communication.InProcess.IEventHandler{T}"/>;
/// the in-process event facade calls it the same way.
/// </summary>
public interface IEventHandler<in T> : BrareVan.Communication.InProcess.IEventHandler<T>
{
}
