/*
 * Produces the final OpenVPN config text by applying a protocol's XSLT template to the XML
 * description built by OpenVpnXmlConfig. Read fetches and compiles the template first, then reads
 * the XML and runs the transform into a string.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.OpenVpn.ConfigTemplate;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Xsl;

namespace LorbeRel.Service.OpenVpn.Configs
{
    public class OpenVpnTemplatedConfig : IOpenVpnConfig
    {
        private readonly OpenVpnXmlConfig _openVpnXmlConfig;
        private readonly IOpenVpnConfigTemplate _configTemplate;

        public OpenVpnTemplatedConfig(OpenVpnXmlConfig openVpnXmlConfig, IOpenVpnConfigTemplate configTemplate)
        {
            _openVpnXmlConfig = openVpnXmlConfig;
            _configTemplate = configTemplate;
        }

        public async Task<string> Read()
        {
            try
            {
                // The template is compiled before the XML is read, so a broken template fails
                // before any config is built. Only XsltException is wrapped; errors of other types
                // propagate unchanged.
                XslCompiledTransform transform = CreateTransform(await _configTemplate.Read());
                return ApplyTransform(await _openVpnXmlConfig.Read(), transform);
            }
            catch (XsltException ex)
            {
                throw new LorbeRelCoreException(LorbeRel.Resources.Properties.Exceptions.FailedToApplyXlstTransform, ex);
            }
        }

        private static XslCompiledTransform CreateTransform(string xsltTemplate)
        {
            using StringReader stringReader = new(xsltTemplate);
            using XmlReader xsltReader = XmlReader.Create(stringReader);
            XslCompiledTransform transform = new();
            transform.Load(xsltReader);
            return transform;
        }

        private static string ApplyTransform(string configContent, XslCompiledTransform transform)
        {
            using StringReader stringReader = new(configContent);
            using XmlReader xmlReader = XmlReader.Create(stringReader);
            using StringWriter stringWriter = new();
            // No XSLT argument list is passed, so the template sees only the XML document.
            transform.Transform(xmlReader, null, stringWriter);
            return stringWriter.ToString();
        }
    }
}
