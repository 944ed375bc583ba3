/*
 * Downloads a protocol's XSLT template text through FileDownloader and turns connectivity and API
 * communication failures into LorbeRelCoreException.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate
{
    public sealed class RemoteOpenVpnConfigTemplate : IOpenVpnConfigTemplate
    {
        private readonly VpnProtocol _vpnProtocol;
        private readonly FileDownloader _downloader;

        public RemoteOpenVpnConfigTemplate(FileDownloader downloader, VpnProtocol vpnProtocol)
        {
            _downloader = downloader;
            _vpnProtocol = vpnProtocol;
        }

        public async Task<string> Read()
        {
            try
            {
                using CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromMinutes(1));
                return await _downloader.GetFileContentAsync(TemplateUriByVpnProtocol.Value(_vpnProtocol), cancellationTokenSource.Token);
            }
            catch (Exception ex) when(ex is NoInternetException)
            {
                throw new LorbeRelCoreException("Failed to read config. No internet.", ex);
            }
            catch (Exception ex) when (ex.IsApiCommunicationException())
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.CouldNotDownloadConfigFile, ex);
            }
        }
    }
}
