namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// The client's name for the in-process <see cref="BrareVan.Communication.InProcess.ISubscribedUiEventHandler{T}"/>;
/// the in-process event facade calls it the same way.
/// </summary>
public interface ISubscribedUiEventHandler<in T> : BrareVan.Communication.InProcess.ISubscribedUiEventHandler<T>
{
}
