/*
 * Resolves an initial order page URL string into an updated Uri asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Payments
{
    public interface IOrderPageResolver
    {
        Task<Uri> GetUpdatedOrderPageUrl(string initialOrderPageUrl);
    }
}
