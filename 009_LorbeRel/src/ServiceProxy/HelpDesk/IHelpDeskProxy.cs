/*
 * Duplex WCF contract. Through RegisterCallback, inherited from IChannelRegister, the service can
 * later push OnCallback to the client, while the client sends feedback one-way and asks, with a
 * reply, whether a form type may be sent.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.ServiceProxy.HelpDesk
{
    [ServiceContract(CallbackContract = typeof(IHelpDeskCallback))]
    public interface IHelpDeskProxy : IChannelRegister
    {
        [OperationContract(IsOneWay = true)]
        Task SendFeedback(FeedbackArgs args);

        [OperationContract(IsOneWay = false)]
        Task<bool> CanSendFeedback(FeedbackFormTypes type);
    }

    [ServiceContract]
    public interface IHelpDeskCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnCallback(CallbackArgs args);
    }
}
