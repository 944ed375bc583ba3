/*
 * Writes the generated OpenVPN config to a fixed file under the machine-wide application data
 * folder and returns that path. Every call overwrites the same openvpn-config file, because
 * File.CreateText truncates an existing one.
 */
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Application;
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Exceptions;

namespace LorbeRel.Service.OpenVpn.Configs
{
    public class TempOpenVpnConfig
    {
        private readonly IOpenVpnConfig _config;
     
        public TempOpenVpnConfig(IOpenVpnConfig config)
        {
            _config = config;
        }

        public async Task<string> Create()
        {
            // The content is read before the try block, so failures while generating it are not
            // wrapped as write errors.
            string content = await _config.Read();
            try
            {
                string configFile = GetConfigFilePath();
                using StreamWriter fw = File.CreateText(configFile);
                await fw.WriteAsync(content);
                return configFile;
            }
            catch (IOException ex)
            {
                throw new LorbeRelServiceException(LorbeRel.Resources.Properties.Exceptions.FailedToWriteOpenVpnConfigurationFileToDisk, ex);
            }
        }

        private static string GetConfigFilePath()
        {
            string fileLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "configs");
            
            if(!Directory.Exists(fileLocation))
            {
                // CreateDirectory also creates missing parent folders, such as the LorbeRel
                // folder.
                Directory.CreateDirectory(fileLocation);
            }
            
            return Path.Combine(fileLocation, "openvpn-config");
        }
    }
}
