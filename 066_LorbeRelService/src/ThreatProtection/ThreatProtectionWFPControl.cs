/*
 * Manages two kinds of allowance for the threat protection app. Inbound TCP and UDP rules are
 * written directly into Windows Firewall through its COM policy object, and a whitelist rule is
 * toggled through IPacketDivertManager. EnableWFPRule adds the firewall rules only when the
 * feature flag is on, then enables the whitelist rule if it is off. DisableWFPRule removes the
 * firewall rules and then the whitelist rule. The firewall rules are found by a shared name.
 * Failures are reported to crash reporting and logged rather than thrown.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using NetFwTypeLib;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.SplitTunneling;
using Liberation.PacketDivert;

namespace LorbeRel.Service.ThreatProtection;

public class ThreatProtectionWFPControl : IThreatProtectionWFPControl, IBeforeShutdown
{
    private static readonly ILog _logger = LogProvider.GetLogger("ThreatProtection");
    /// <summary>
    /// These COM ProgIDs are resolved at call time with Type.GetTypeFromProgID, and each firewall
    /// operation creates its own policy object from the first one.
    /// </summary>
    private static readonly string _fwPolicy2ProgID = "HNetCfg.FwPolicy2";
    private static readonly string _fwRuleProgID = "HNetCfg.FWRule";
    private readonly ILorbeRelServiceFeatureConfig _featureConfig;
    private readonly IPacketDivertManager _packetDivertManager;
    private readonly ICrashReporting _crashReporting;

    public ThreatProtectionWFPControl(IPacketDivertManager packetDivertManager,
        ICrashReporting crashReporting,
        ILorbeRelServiceFeatureConfig featureConfig)
    {
        _packetDivertManager = packetDivertManager;
        _crashReporting = crashReporting;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Only the firewall rules are removed on shutdown; the packet divert whitelist rule keeps
    /// whatever state it has.
    /// </summary>
    public Task OnBeforeShutdown(CancellationToken ct)
    {
        RemoveWFPRuleForAVs();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns false only when enabling the whitelist rule throws. A failure while adding the
    /// firewall rules is reported but does not change the result.
    /// </summary>
    public async Task<bool> EnableWFPRule()
    {
        if (await _featureConfig.IsTPAvWhiteListingEnabled())
        {
            AddWFPRuleForAVs();
        }

        // A whitelist rule that is already enabled counts as success and is not enabled again.
        if (_packetDivertManager.IsThreatProtectionFirewallWhitelistRuleEnabled())
        {
            return true;
        }

        try
        {
            _packetDivertManager.ThreatProtectionFirewallWhitelistRuleEnable(ThreatProtectionConfig.GetThreatProtectionAppPath());
            _logger.Info("TP WFP - WFP rule enabled");
        }
        catch (Exception exception)
        {
            _crashReporting.SendException(
                new SplitTunnelingException("Failed to enable ThreatProtection WFP rule.",
                    exception), true, true);
            _logger.Error("Failed to enable ThreatProtection WFP rule.", exception);
            return false;
        }
        return true;
    }

    public async Task DisableWFPRule()
    {
        // Runs before the whitelist check and ignores the feature flag, so firewall rules added by
        // an earlier enable are removed even after the flag is turned off.
        RemoveWFPRuleForAVs();
        if (!_packetDivertManager.IsThreatProtectionFirewallWhitelistRuleEnabled()) return;

        try
        {
            _packetDivertManager.ThreatProtectionFirewallWhitelistRuleDisable();
            _logger.Info("TP WFP - WFP rule disabled");
        }
        catch (Exception exception)
        {
            _crashReporting.SendException(
                new SplitTunnelingException("Failed to disable ThreatProtection WFP rule.",
                    exception), true, true);
            _logger.Error("Failed to disable ThreatProtection WFP rule.", exception);
        }
    }

    private void AddWFPRuleForAVs()
    {
        // Stops repeated Enable calls from adding duplicate rules. If the check itself fails it
        // returns false, and adding is attempted anyway.
        if(IsAVRuleExists())
        {
            return;
        }
        
        try
        {
            var policy = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
            
            // Both rules are inbound and bound to the app path, with no group, address or port
            // restriction. They share the name that IsAVRuleExists and RemoveWFPRuleForAVs search
            // for.
            CreateFirewallPermission(
                policy,
                ProtocolType.Tcp,
                true,
                ThreatProtectionConfig.GetThreatProtectionAppPath(),
                "DraviRel ThreatProtection AV",
                null,
                null,
                null);

            CreateFirewallPermission(
                policy,
                ProtocolType.Udp,
                true,
                ThreatProtectionConfig.GetThreatProtectionAppPath(),
                "DraviRel ThreatProtection AV",
                null,
                null,
                null);
        }
        catch (Exception exception)
        {
            _crashReporting.SendException(
                new SplitTunnelingException("Failed to add ThreatProtection WFP AV rule.",
                    exception), true, true);
            _logger.Error("Failed to add ThreatProtection WFP rule.", exception);
        }
    }

    /// <summary>
    /// Builds one enabled allow rule on all interface types and adds it to the policy. Optional
    /// fields are set only when non-blank, so null or blank values leave those rule properties
    /// unset. The inboundRule flag chooses both the direction and the port field: ports "443" goes
    /// to LocalPorts on an inbound rule and to RemotePorts on an outbound one.
    /// </summary>
    private static void CreateFirewallPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol, bool inboundRule, string processImageFileName, string ruleName, string groupName, string remoteAddresses, string ports)
    {
        var rule = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID(_fwRuleProgID)!)!;

        if (!string.IsNullOrWhiteSpace(processImageFileName))
        {
            rule.ApplicationName = processImageFileName;
        }
        rule.Name = ruleName;
        rule.Description = ruleName;
        if (!string.IsNullOrWhiteSpace(groupName))
        {
            rule.Grouping = groupName;
        }
        // ProtocolType values equal the IP protocol numbers (Tcp 6, Udp 17), which is the form the
        // firewall rule's Protocol property takes.
        rule.Protocol = (int)protocol;
        if (!string.IsNullOrWhiteSpace(remoteAddresses))
        {
            rule.RemoteAddresses = remoteAddresses;
        }

        if (!string.IsNullOrWhiteSpace(ports))
        {
            if (inboundRule)
            {
                rule.LocalPorts = ports;
            }
            else
            {
                rule.RemotePorts = ports;
            }
        }

        rule.Direction = inboundRule ? NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT;
        rule.InterfaceTypes = "All";
        rule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
        rule.Enabled = true;
        
        fwPolicy.Rules.Add(rule);
    }
    
    private void RemoveWFPRuleForAVs()
    {
        if(!IsAVRuleExists())
        {
            return;
        }
        try
        {
            var policy = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
            // Matching is a substring test on the name, so any rule whose name contains this text
            // is removed, not only the two created here. ToArray materialises the matches first,
            // so the loop does not enumerate the collection it changes.
            var rulesToRemove = policy.Rules.OfType<INetFwRule>().Where(x => x.Name.Contains("DraviRel ThreatProtection AV")).ToArray();
            foreach(var rule in rulesToRemove)
            {
                // Removal is by name, and both created rules carry the same name.
                policy.Rules.Remove(rule.Name);
            }
        }
        catch (Exception exception)
        {
            _crashReporting.SendException(
                new SplitTunnelingException("Failed to remove ThreatProtection WFP AV rule.",
                    exception), true, true);
            _logger.Error("Failed to remove ThreatProtection WFP rule.", exception);
        }
    }
    
    private bool IsAVRuleExists()
    {
        try
        {
            var policy = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
       
            // One rule of either protocol whose name contains the shared text is enough to count
            // as existing.
            return policy.Rules.OfType<INetFwRule>().Any(x => x.Name.Contains("DraviRel ThreatProtection AV"));
        }
        catch (Exception exception)
        {
            _crashReporting.SendException(
                new SplitTunnelingException("Failed to check ThreatProtection WFP AV rule.",
                    exception), true, true);
            _logger.Error("Failed to check ThreatProtection WFP rule.", exception);
        }

        // Reached only after a failure, so an error reads as no rule present.
        return false;
    }
}
