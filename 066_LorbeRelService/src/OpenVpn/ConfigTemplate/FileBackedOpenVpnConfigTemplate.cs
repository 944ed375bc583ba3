/*
 * Keeps a local copy of a protocol's XSLT template in front of another template source. Read
 * returns the file's text when the file exists, and otherwise fetches from the wrapped source and
 * writes the file. Write always refetches and overwrites. Both methods wrap access and I/O
 * failures in LorbeRelCoreException, so callers see one error type for disk problems.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate
{
    public sealed class FileBackedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
    {
        private readonly VpnProtocol _vpnProtocol;
        /// <summary>
        /// Source that the local file is filled from; its own exceptions pass through unchanged
        /// unless they are I/O or access errors.
        /// </summary>
        private readonly IOpenVpnConfigTemplate _template;

        public FileBackedOpenVpnConfigTemplate(VpnProtocol vpnProtocol, IOpenVpnConfigTemplate template)
        {
            _vpnProtocol = vpnProtocol;
            _template = template;
        }

        public async Task<string> Read()
        {
            try
            {
                // A missing file is the first-run case: the template is fetched and written, and
                // the fetched text is returned without reading the file back.
                return File.Exists(TemplatePathByVpnProtocol.Value(_vpnProtocol))
                    ? await ReadTemplateFromFile()
                    : await WriteTemplateToFile();
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.CouldNotReadTemplateFile, ex);
            }
            catch (IOException ex)
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.CouldNotReadTemplateFile, ex);
            }
        }

        public async Task<string> Write()
        {
            try
            {
                return await WriteTemplateToFile();
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.CouldNotWriteTemplateFile, ex);
            }
            catch (IOException ex)
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.CouldNotWriteTemplateFile, ex);
            }
        }

        private async Task<string> WriteTemplateToFile()
        {
            string templateContent = await _template.Read();
            // The content is fetched before the file is opened, so a failed fetch leaves an
            // existing file untouched. The folder goes through EnsureDirectoryExists first because
            // File.CreateText throws DirectoryNotFoundException when the folder is missing.
            Path.GetDirectoryName(TemplatePathByVpnProtocol.Value(_vpnProtocol)).EnsureDirectoryExists();

            using StreamWriter fileWriter = File.CreateText(TemplatePathByVpnProtocol.Value(_vpnProtocol));
            await fileWriter.WriteAsync(templateContent);
            return templateContent;
        }

        private async Task<string> ReadTemplateFromFile()
        {
            using StreamReader templateReader = File.OpenText(TemplatePathByVpnProtocol.Value(_vpnProtocol));
            return await templateReader.ReadToEndAsync();
        }
    }
}
