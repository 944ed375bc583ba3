/*
 * Builds the absolute local path of a protocol's XSLT template under the machine-wide application
 * data folder, with the two XOR protocols mapped to their own file and all others to the shared
 * one.
 */
using LorbeRel.Core.Models.Vpn;
using System;
using System.IO;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate.Common
{
    public static class TemplatePathByVpnProtocol
    {
        private const string TemplatePath = @"LorbeRel\configs\templates\template.xslt";
        private const string XorTemplatePath = @"LorbeRel\configs\templates\xor_template.xslt";

        public static string Value(VpnProtocol protocol)
        {
            string applicationDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            
            if (protocol == VpnProtocol.OpenVpnXorUdp || protocol == VpnProtocol.OpenVpnXorTcp)
            {
                // On Windows, with C:\ProgramData as that folder, an XOR protocol gives
                // C:\ProgramData\LorbeRel\configs\templates\xor_template.xslt.
                return Path.Combine(applicationDataFolderPath, XorTemplatePath);
            }

            return Path.Combine(applicationDataFolderPath, TemplatePath);
        }
    }
}
