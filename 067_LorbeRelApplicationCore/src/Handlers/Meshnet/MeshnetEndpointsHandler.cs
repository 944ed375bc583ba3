/*
 * Forwards each endpoint list raised by the service client's MeshnetEndpointsChanged event to the
 * meshnet service, logging the count first. The subscription is made in the constructor, so
 * updates flow as soon as the handler exists; UpdateEndpoints can also be called directly.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Meshnet;


namespace LorbeRel.Application.Core.Handlers.Meshnet
{
    public class MeshnetEndpointsHandler : IMeshnetEndpointsHandler
    {
        private readonly IMeshnetService _meshnetService;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetEndpointsHandler(IMeshnetService meshnetService, IMeshnetServiceClient serviceClient)
        {
            _meshnetService = meshnetService;
            serviceClient.MeshnetEndpointsChanged += OnEnpointsChanged;
        }

        private async void OnEnpointsChanged(object sender, string[] e)
        {
            await UpdateEndpoints(e);
        }
        
        public async Task UpdateEndpoints(string[] e)
        {
            // A null array throws here, before the meshnet service is called.
            _log.Info("EXECUTING Endpoints Update. Count:" + e.Length );
            await _meshnetService.UpdateEndpoint(e);
        }

    }
}
