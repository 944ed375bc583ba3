/*
 * A MediatR notification holding an initialization result string that is fixed when the object is
 * built.
 */
using MediatR;

namespace LorbeRel.Core.Models.Notifications.Liberation
{
    public sealed class InitializedWaitForAdapters : INotification
    {
        public string InitResult { get; }

        public InitializedWaitForAdapters(string initResult)
        {
            InitResult = initResult;
        }
    }
}
