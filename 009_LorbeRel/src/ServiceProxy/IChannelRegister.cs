/*
 * Base WCF contract whose only operation, one-way RegisterCallback, is inherited by duplex
 * contracts such as the help desk one.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy
{
    [System.ServiceModel.ServiceContract]
    public interface IChannelRegister
    {
        [OperationContract(IsOneWay = true)]
        Task RegisterCallback();
    }
}
