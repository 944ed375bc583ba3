using Any.Primitives.Memory;
using PInvoke.Errata.FwpUClnt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Ws2_32;
using static PInvoke.Errata.FwpUClnt.Methods;

#pragma warning disable CS0612 // Type or member is obsolete

namespace Liberation.Network.Firewall.WFP
{
    

    /// <summary>
    /// Provides a simple managed API for setting up Windows Filtering Platform to block IP addresses, ports and subnets.
    /// </summary>
    internal class FilteringEngine : IDisposable
    {
        #region Constructor - Destructor / Dispose pattern

        /// <summary>
        /// Instantiates the <see cref="FilteringEngine"/> helper class.
        /// </summary>
        /// <param name="identifiers">Identifiers for data structures, provider, rules and sub-layers.</param>
        /// <param name="persistentRules">If this is true WFP will store the rules and keep them on the computer until they are removed. </param>
        public FilteringEngine(IWFPIdentifiers identifiers, bool persistentRules = false)
        {
            // Everything this class enumerates or deletes is selected by ProviderKey, so instances
            // sharing a provider key see and clear each other's rules.
            _identifiers = identifiers;
            _persistentRules = persistentRules;
            // A null server name opens the local engine. With session flags 0 the session is not
            // dynamic, so rules added without the persistent flag are not removed when this handle
            // closes. They stay until they are deleted or the filtering engine restarts.
            var hr = FwpmEngineOpen0(null, Vanara.PInvoke.Rpc.RPC_C_AUTHN.RPC_C_AUTHN_WINNT, IntPtr.Zero, new FwpUClnt.FWPM_SESSION0()
            {
                sessionKey = Guid.NewGuid(),
                flags = 0,
            }, out _engineHandle);

            if (HRESULT.S_OK != hr)
            {
                throw new WFPException("FwpmEngineOpen0",hr);
            }
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~FilteringEngine()
        {
            Dispose(false);
        }

        /// <summary>
        /// Implementation of IDisposable. Cleans up the WFP engine handle.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// dispose pattern for when the filtering engine is disposed.
        /// </summary>
        /// <param name="disposing">bool flag - unused</param>
        protected virtual void Dispose(bool disposing)
        {
            if (null != _engineHandle)
            {
                var hr = FwpUClnt.FwpmEngineClose0(_engineHandle);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmEngineClose0", hr);
                }
                // Marking the SafeHandle invalid keeps its own release from closing the engine a
                // second time. The null makes later Dispose calls do nothing.
                _engineHandle.SetHandleAsInvalid();
                _engineHandle = null;
            }
        }
        #endregion

        /// <summary>
        /// Initializes WFP with a provider plus custom sub-layers for this filtering engine.
        /// </summary>
        public void Initialize()
        {
            // Sub-layers carry the provider key, so the provider must exist before they are added.
            AddProvider();
            AddSubLayers();
        }

        /// <summary>
        /// Clears WFP from the provider and any custom rules and custom layers.
        /// </summary>
        public void Clear()
        {
            // WFP refuses to delete an object that is still in use. Filters reference sub-layers
            // and sub-layers reference the provider, so filters go first and the provider last.
            ClearFilters();
            ClearSubLayers();
            DeleteProvider();
        }
        #region Create conditions for WFP filters
        #region Create conditions for specific rules

        /// <summary>
        /// When creating a filter blocking a specific protocol, first create a condition which indicates the protocol.
        /// </summary>
        /// <param name="protocol">IPPROTO value specifying the protocol.</param>
        /// <returns>Condition to add to a WFP filter</returns>
        private FWPM_FILTER_CONDITION0 CreateConditionProtocol(IPPROTO protocol)
        {
            // The protocol number is an 8-bit field (TCP is 6, UDP is 17), and the cast keeps only
            // the low byte.
            return new FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = FwpUClnt.FWPM_CONDITION_IP_PROTOCOL,
                conditionValue = new FWP_CONDITION_VALUE0()
                {
                    type = FWP_DATA_TYPE.FWP_UINT8,
                    uint8 = (byte)protocol,
                }
            };
        }
        /// <summary>
        /// When creating a filter to block (or permit) traffic to/from a specific port, first create a condition with the specified port.
        /// </summary>
        /// <param name="remote">true if the specified port is the remote port, false if the specified port is the local port.</param>
        /// <param name="port">Port to include in the condition</param>
        /// <returns>Condition to add to a WFP filter</returns>
        private FWPM_FILTER_CONDITION0 CreateConditionPort(bool remote, ushort port)
        {
            return new FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote?FwpUClnt.FWPM_CONDITION_IP_REMOTE_PORT : FwpUClnt.FWPM_CONDITION_IP_LOCAL_PORT,
                conditionValue = new FWP_CONDITION_VALUE0()
                {
                    type = FWP_DATA_TYPE.FWP_UINT16,
                    uint16 = port,
                }
            };
        }

        /// <summary>
        /// When creating a filter to block (or permit) traffic from a specific subnet, first create a condition with the specified subnet.
        /// </summary>
        /// <param name="remote">true if the specified port is the remote port, false if the specified port is the local port.</param>
        /// <param name="addr">IPv4 address as an unsigned integer to be taken as a 32bit address value.</param>
        /// <param name="mask">Netmask as an unsigned integer to be taken as a 32bit netmask.</param>
        /// <returns>Condition to add to a WFP filter</returns>
        private FWPM_FILTER_CONDITION0 CreateConditionSubnetV4(bool remote, uint addr, uint mask)
        {

            var v4SubnetMask = new FwpUClnt.FWP_V4_ADDR_AND_MASK
            {
                addr = addr,
                mask = mask
            };
            return new FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote? FwpUClnt.FWPM_CONDITION_IP_REMOTE_ADDRESS : FwpUClnt.FWPM_CONDITION_IP_LOCAL_ADDRESS,
                conditionValue = new FWP_CONDITION_VALUE0()
                {
                    type = FWP_DATA_TYPE.FWP_V4_ADDR_MASK,
                    v4AddrMask = v4SubnetMask,
                }
            };
        }


        /// <summary>
        /// When creating a filter to block (or permit) traffic from a specific subnet, first create a condition with the specified subnet.
        /// </summary>
        /// <param name="remote">true if the specified port is the remote port, false if the specified port is the local port.</param>
        /// <param name="addr">IPv6 address as a byte array to be taken as a 128 bit value.</param>
        /// <param name="prefix">Prefix length indicating the size of the subnet.</param>
        /// <returns>Condition to add to a WFP filter</returns>
        private FWPM_FILTER_CONDITION0 CreateConditionSubnetV6(bool remote, byte[] addr, byte prefix)
        {

            var v6SubnetMask = new FwpUClnt.FWP_V6_ADDR_AND_MASK
            {
                addr = addr,
                prefixLength = prefix
            };
            // The address is 16 bytes in network order and the prefix runs from 0 to 128. For
            // example, 2001:db8::/32 has prefix 32.
            return new FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = remote ? FwpUClnt.FWPM_CONDITION_IP_REMOTE_ADDRESS : FwpUClnt.FWPM_CONDITION_IP_LOCAL_ADDRESS,
                conditionValue = new FWP_CONDITION_VALUE0()
                {
                    type = FWP_DATA_TYPE.FWP_V6_ADDR_MASK,
                    v6AddrMask = v6SubnetMask,
                }
            };
        }

        /// <summary>
        /// Create the conditions to filter a set of protocol values.
        /// </summary>
        /// <param name="values">Protocols to use for conditions in a WPF filter.</param>
        /// <returns>one condition for each protocol to add to a WFP filter</returns>
        private IEnumerable<FWPM_FILTER_CONDITION0> CreateConditionsProtocol(IPPROTO[] values)
        {
            // Null means no condition of this kind. The method is lazy and only runs when the
            // sequence is enumerated.
            if (null == values)
            {
                yield break;
            }
            foreach (var v in values)
            {
                yield return CreateConditionProtocol(v);
            }
        }

        /// <summary>
        /// Create the conditions to filter a set of ports and subnets.
        /// </summary>
        /// <param name="v6">Value of true means all ports and subnets are to be treated as IPv6.</param>
        /// <param name="remote">If true these set of port/subnet conditions are treated as remote ports. If false they are treated as local ports.</param>
        /// <param name="values">Array of ports serialised as an unsigned int or a subnet in CIDR notation ("192.0.2.0/24" with it's network prefix in the text)</param>
        /// <returns>one condition for each protocol to add to a WFP filter</returns>
        private IEnumerable<FWPM_FILTER_CONDITION0> CreateConditionsPortOrSubnet(bool v6, bool remote, string[] values)
        {
            if (null == values)
            {
                yield break;
            }
            foreach (var v in values)
            {
                // A bare integer from 0 to 65535 is always taken as a port and never reaches the
                // address parsers. Anything else must parse as an address or subnet of the family
                // chosen by v6, or the whole rule fails, so an IPv4 subnet given to a v6 rule
                // throws.
                if (ushort.TryParse(v, out var port))
                {
                    yield return CreateConditionPort(remote, port);
                }
                else if (!v6 && Utils.TryParseAddressOrSubnetV4(v, out var addr, out var mask))
                {
                    yield return CreateConditionSubnetV4(remote, addr, mask);
                }
                else if (v6 && Utils.TryParseAddressOrSubnetV6(v, out var addrV6, out var prefix))
                {
                    yield return CreateConditionSubnetV6(remote, addrV6, prefix);
                }

                else
                {
                    // Thrown while the caller enumerates, which for AddFilter happens inside
                    // ToArray.
                    throw new ArgumentOutOfRangeException(nameof(values));
                }
            }
        }

        /// <summary>
        /// Create a condition executable path for matching against condition data.
        /// </summary>
        /// <param name="processFileName">The file path for the executable to filter against.</param>
        /// <returns>a WFP condition</returns>
        private FWPM_FILTER_CONDITION0 CreateConditionExecutable(string processFileName)
        {
            // WFP matches programs by app id rather than by the plain path, so the path is
            // converted first. Any nonzero result is treated as a failure.
            var hr = FwpUClnt.FwpmGetAppIdFromFileName0(processFileName, out var appId);
            if (hr != 0)
            {
                throw new WFPException("FwpmGetAppIdFromFileName0", hr);
            }
            var blob = new FWP_BYTE_BLOB
            {
                data = new SafeByteArray(appId)
            };

            return new FWPM_FILTER_CONDITION0
            {
                matchType = FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                fieldKey = FwpUClnt.FWPM_CONDITION_ALE_APP_ID,
                conditionValue = new FWP_CONDITION_VALUE0()
                {
                    type = FWP_DATA_TYPE.FWP_BYTE_BLOB_TYPE,
                    byteBlob = blob,
                }
            };
        }

        /// <summary>
        /// Create the conditions to filter a set of executables for matching against a WFP filter.
        /// </summary>
        /// <param name="processFileNames">Array of paths to executable files</param>
        /// <returns>one condition for each executable to add to a WFP filter</returns>
        private IEnumerable<FWPM_FILTER_CONDITION0> CreateConditionsExecutable(string[] processFileNames)
        {
            if (null == processFileNames)
            {
                yield break;
            }
            foreach (var f in processFileNames)
            {
                yield return CreateConditionExecutable(f);
            }
        }
        #endregion

        #endregion
        #region Filter management: Add, Remove, Get, Clear
        /// <summary>
        /// Gets the filters managed by the provider with this filtering engine.
        /// This API is obsolete as it returns an empty structure (the documented size for the type has changed).
        /// </summary>
        /// <returns>structure returned by WFP API</returns>
        [Obsolete]
        private IEnumerable<FWPM_FILTER0> GetFilters()
        {
            HANDLE enumHandle = HANDLE.NULL;
            try
            {
                var hr = FwpmFilterCreateEnumHandle0(_engineHandle, IntPtr.Zero, out enumHandle);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmFilterCreateEnumHandle0", hr);
                }

                hr = FwpUClnt.FwpmFilterEnum0(_engineHandle, enumHandle, uint.MaxValue, out var entriesBuffer, out var returned);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmFilterEnum0", hr);
                }
                var subLayers = entriesBuffer.ToArray<FWPM_FILTER0>(returned, true);
                foreach (var subLayer in subLayers)
                {
                    if (!IntPtr.Zero.Equals(subLayer.providerKey))
                    {
                        if (subLayer.providerKey != _identifiers.ProviderKey)
                        {
                            continue;
                        }
                        else
                        {
                            yield return subLayer;
                        }

                    }
                }
            }
            finally
            {
                if (!enumHandle.IsNull)
                {
                    var hr = FwpUClnt.FwpmFilterDestroyEnumHandle0(_engineHandle, enumHandle);
                    if (HRESULT.S_OK != hr)
                    {
                        throw new WFPException("FwpmFilterDestroyEnumHandle0", hr);
                    }
                }
            }

        }

        /// <summary>
        /// Finds the keys for filters we managed with this particular software plus specific provider ID.
        /// A separate function to fix up the broken support for reading just the GUID.
        /// </summary>
        /// <returns>array of filter keys</returns>
        private Guid[] GetFilterKeys()
        {
            HANDLE enumHandle = HANDLE.NULL;
            try
            {
                var hr = FwpmFilterCreateEnumHandle0(_engineHandle, IntPtr.Zero, out enumHandle);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmFilterCreateEnumHandle0", hr);
                }

                // A null template lists the filters of every provider, and only keys carrying this
                // provider's key are kept. They are copied into a list before returning, so the
                // enum handle is destroyed before ClearFilters starts deleting.
                hr = FwpUClnt.FwpmFilterEnum0(_engineHandle, enumHandle, uint.MaxValue, out var entriesBuffer, out var returned);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmFilterEnum0", hr);
                }
                var filterKeys = new List<Guid>();
                var subLayers = entriesBuffer.ToArray<FWPM_FILTER0>(returned, true);
                foreach (var subLayer in subLayers)
               {
                    if (!IntPtr.Zero.Equals(subLayer.providerKey))
                    {
                        if (subLayer.providerKey != _identifiers.ProviderKey)
                        {
                            continue;
                        }
                        else
                        {
                            // Note that we have to read the filterKey value this way because of an error in the structure
                            filterKeys.Add(subLayer.filterKey);
                        }

                    }
                }
                return filterKeys.ToArray();
            }
            finally
            {
                if (!enumHandle.IsNull)
                {
                    var hr = FwpUClnt.FwpmFilterDestroyEnumHandle0(_engineHandle, enumHandle);
                    if (HRESULT.S_OK != hr)
                    {
                        throw new WFPException("FwpmFilterDestroyEnumHandle0", hr);
                    }
                }
            }

        }
        /// <summary>
        /// Deletes one WFP filter identified by a GUID/key.
        /// </summary>
        /// <param name="key"><see cref="IWFPRuleIdentifier"/> for the rule to delete.</param>
        public void DeleteFilter(Guid key)
        {
            var hr = FwpUClnt.FwpmFilterDeleteByKey0(_engineHandle, key);
            // A key that is already gone counts as deleted, so clearing twice or deleting an
            // unknown key does nothing.
            if (HRESULT.S_OK != hr && FWP_E_FILTER_NOT_FOUND != hr)
            {
                throw new WFPException("FwpmFilterDeleteByKey0", hr);
            }
        }

        /// <summary>
        /// Deletes all the filters managed by our provider.
        /// </summary>
        public void ClearFilters()
        {
            foreach (var f in GetFilterKeys())
            {
                DeleteFilter(f);
            }
        }

        /// <summary>
        /// Adds a rule to control a range of incoming ports with an IPv4 subnet.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="permit">true to permit when the condition is met. false to block/drop packets when the condition is met.</param>
        /// <param name="protocols">Set of protocols to apply to the filter.</param>
        /// <param name="localRules">Rules to inspect local port number parameters.</param>
        /// <param name="remoteRules">Rules to inspect remote port number and remote subnet parameters.</param>
        /// <param name="processExecutables">Full path to the executable files for rules to apply to.</param>
        public void AddFilterInV4(IWFPRuleIdentifier ruleId, bool permit, IPPROTO[] protocol=null, string[] localRules=null, 
            string[] remoteAddresses=null, string[] applicationPaths=null)
        {
            AddFilter(ruleId, permit, false, false, protocol, localRules, remoteAddresses, applicationPaths);
        }


        /// <summary>
        /// Adds a rule to control a range of incoming ports with an IPv6 subnet.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="permit">true to permit when the condition is met. false to block/drop packets when the condition is met.</param>
        /// <param name="protocols">Set of protocols to apply to the filter.</param>
        /// <param name="localRules">Rules to inspect local port number parameters.</param>
        /// <param name="remoteRules">Rules to inspect remote port number and remote subnet parameters.</param>
        /// <param name="processExecutables">Full path to the executable files for rules to apply to.</param>
        public void AddFilterInV6(IWFPRuleIdentifier ruleId, bool permit, IPPROTO[] protocol = null, string[] localRules = null,
            string[] remoteAddresses = null, string[] applicationPaths = null)
        {
            AddFilter(ruleId, permit, false, true, protocol, localRules, remoteAddresses, applicationPaths);
        }

        /// <summary>
        /// Adds a rule to control a range of outgoing ports with an IPv4 subnet.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="permit">true to permit when the condition is met. false to block/drop packets when the condition is met.</param>
        /// <param name="protocols">Set of protocols to apply to the filter.</param>
        /// <param name="localRules">Rules to inspect local port number parameters.</param>
        /// <param name="remoteRules">Rules to inspect remote port number and remote subnet parameters.</param>
        /// <param name="processExecutables">Full path to the executable files for rules to apply to.</param>
        public void AddFilterOutV4(IWFPRuleIdentifier ruleId, bool permit, IPPROTO[] protocol = null, string[] localRules = null,
            string[] remoteAddresses = null, string[] applicationPaths = null)
        {
            AddFilter(ruleId, permit, true, false, protocol, localRules, remoteAddresses, applicationPaths);
        }

        /// <summary>
        /// Adds a rule to control a range of outgoing ports with an IPv6 subnet.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="permit">true to permit when the condition is met. false to block/drop packets when the condition is met.</param>
        /// <param name="protocols">Set of protocols to apply to the filter.</param>
        /// <param name="localRules">Rules to inspect local port number parameters.</param>
        /// <param name="remoteRules">Rules to inspect remote port number and remote subnet parameters.</param>
        /// <param name="processExecutables">Full path to the executable files for rules to apply to.</param>

        public void AddFilterOutV6(IWFPRuleIdentifier ruleId, bool permit, IPPROTO[] protocol = null, string[] localRules = null,
            string[] remoteAddresses = null, string[] applicationPaths = null)
        {
            AddFilter(ruleId, permit, true, true, protocol, localRules, remoteAddresses, applicationPaths);
        }

        /// <summary>
        /// Adds a rule to control a range of ports with an IPv4 or IPv6 subnet.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="permit">true to permit when the condition is met. false to block/drop packets when the condition is met.</param>
        /// <param name="output">true to treat as an output (outgoing) filter. False to treat as an input (incoming) filter.</param>
        /// <param name="v6">true to treat all IP addresses as IPv6. False to treat all IP addresses as IPv4.</param>
        /// <param name="protocols">Set of protocols to apply to the filter.</param>
        /// <param name="localRules">Rules to inspect local port number parameters.</param>
        /// <param name="remoteRules">Rules to inspect remote port number and remote subnet parameters.</param>
        /// <param name="processExecutables">Full path to the executable files for rules to apply to.</param>
        public void AddFilter(IWFPRuleIdentifier ruleId, bool permit, bool output, bool v6, 
            IPPROTO[] protocols=null, string[] localRules = null,
            string[] remoteRules = null, string[] processExecutables = null)
        {
            // Permit filters get weight 1 and block filters weight 0 in the low-level overload.
            // Within one of this provider's sub-layers, a matching permit is therefore evaluated
            // ahead of a matching block.
            var action = permit?FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_PERMIT :FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_BLOCK;

            // Select the correct layer.
            var layer = (output,v6) switch
            {
                (true, true) => FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V6,
                (true, false) => FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V4,
                (false, true) => FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6,
                (false, false) => FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4,
            };

            // Get all the conditions that need to check out for this single rule.
            // The idea is that each rule can take multiple conditions and multiple values for each condition.
            // In practice we need either lots of conditions or lots of values for each condition, but never both.
            var conditions = Enumerable.Empty<FWPM_FILTER_CONDITION0>()
                .ConcatSafe(CreateConditionsProtocol(protocols))
                .ConcatSafe(CreateConditionsPortOrSubnet(v6, false, localRules))
                .ConcatSafe(CreateConditionsPortOrSubnet(v6, true, remoteRules))
                .ConcatSafe(CreateConditionsExecutable(processExecutables))
                .ToArray();

            // Conditions are built lazily, and the ToArray above runs them all. So an unparsable
            // port or subnet (ArgumentOutOfRangeException) or a failed app id lookup is thrown
            // before any filter is added, and without the error context attached here.
            try
            {
                AddFilter(ruleId, action, layer, conditions);
            }
            catch (WFPException e)
            {
                // The exception is rethrown with its original stack. The context lists every
                // argument so the failing rule can be identified from the exception.
                var args = CreateErrorContext(ruleId, permit, output, v6, protocols, localRules, remoteRules, processExecutables);
                e.AdditionalContent = args;
                throw;
            }

        }

        /// <summary>
        /// Low level implentation that adds an individual WFP rule.
        /// </summary>
        /// <param name="ruleId">Rule identification for managing the rule in this provider.</param>
        /// <param name="actionType">Action to perform when condition is met (permit or block).</param>
        /// <param name="layerKey">Network stack location, use any of GUIDS FWPM_LAYER_ALE_AUTH_*.</param>
        /// <param name="conditions">Array of conditions to evaluate for the filter.</param>
        /// <returns>Created WFP structure from the pach.</returns>
        internal FWPM_FILTER0 AddFilter(IWFPRuleIdentifier ruleId, FwpUClnt.FWP_ACTION_TYPE actionType, Guid layerKey, FWPM_FILTER_CONDITION0[] conditions)
        {
            // Pack basic information into our filter.
            var filter = new FWPM_FILTER0
            {
                filterKey = ruleId.filterKey,
                layerKey = layerKey,
                subLayerKey = GetSubLayer(layerKey),
                flags = _persistentRules?FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT: FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE,
                action = new FWPM_ACTION0
                {
                    type = actionType,
                    calloutKey = Guid.Empty,
                },
                weight = new FWP_VALUE0
                {
                    type = FWP_DATA_TYPE.FWP_UINT8,
                    uint8 = (actionType == FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_PERMIT) ?(byte)1:(byte)0,
                },
                displayData = new FWPM_DISPLAY_DATA0
                {
                    name = ruleId.name,
                    description= ruleId.description,
                }
            };
            // GetFilterKeys matches on this provider key. A filter added without it would never be
            // found by ClearFilters.
            filter.providerKey.Assign(_identifiers.ProviderKey);

            // Transfer conditions to an unmanaged structure.
            using var conditionStruct = SafeCoTaskMemHandle.CreateFromList(conditions);
            // The unmanaged condition array is freed when this method returns, so the
            // filterCondition pointer in the returned structure cannot be read by the caller.
            filter.filterCondition = conditionStruct.DangerousGetHandle();
            filter.numFilterConditions = (uint)conditions.Length;

            // An existing filter key is not tolerated here, unlike provider and sub-layer
            // creation, so adding the same rule identifier twice throws. Each call adds exactly
            // one filter; a Transaction groups several rules atomically.
            var hr = FwpmFilterAdd0(_engineHandle, filter,IntPtr.Zero,out var filterId);
            if (HRESULT.S_OK != hr)
            {
                throw new WFPException("FwpmFilterAdd0", hr);
            }
            return filter;
        }

        #endregion

        #region Provider management

        /// <summary>
        /// Registers the packet filtering handler (WFP provider).
        /// </summary>
        public void AddProvider()
        {
            // add the provider
            FwpUClnt.FWPM_PROVIDER0 provider = new FwpUClnt.FWPM_PROVIDER0
            {
                providerKey = _identifiers.ProviderKey,
                displayData = new FwpUClnt.FWPM_DISPLAY_DATA0
                {
                    name = _identifiers.ProviderName
                },
                flags = _persistentRules ? FwpUClnt.FWPM_PROVIDER_FLAG.FWPM_PROVIDER_FLAG_PERSISTENT : FwpUClnt.FWPM_PROVIDER_FLAG.FWPM_PROVIDER_FLAG_NONE,
            };

            // Provider, sub-layers and filters all take their persistence from the same
            // _persistentRules, so their lifetimes match; WFP rejects a persistent object that
            // references a non-persistent one. An existing provider is accepted as it is, so
            // Initialize can run again, but its flags and name are not updated.
            var hr = FwpUClnt.FwpmProviderAdd0(_engineHandle, ref provider,IntPtr.Zero);
            if (HRESULT.S_OK != hr && FWP_E_ALREADY_EXISTS != hr)
            {
                throw new WFPException("FwpmProviderAdd0",hr);
            }
        }

        /// <summary>
        /// Unregisters the packet filtering handler.
        /// </summary>
        public void DeleteProvider()
        {
            var providerKey = _identifiers.ProviderKey;
            var hr = FwpUClnt.FwpmProviderDeleteByKey0(_engineHandle, providerKey);
            // A missing provider counts as deleted. One still referenced by sub-layers or filters
            // returns an error and throws.
            if (HRESULT.S_OK != hr && FWP_E_PROVIDER_NOT_FOUND != hr)
            {
                throw new WFPException("FwpmProviderDeleteByKey0",hr);
            }
        }
        #endregion
        #region SubLayer management
        /// <summary>
        /// Gets the sublayers managed by this provider.
        /// </summary>
        /// <returns>array of sub layers</returns>
         public IEnumerable<FwpUClnt.FWPM_SUBLAYER0> GetSubLayers()
        {
            HANDLE enumHandle = HANDLE.NULL;
            try
            {
                // This is an iterator, so nothing runs until enumeration starts. The enum handle
                // is destroyed only when enumeration ends or the enumerator is disposed, which
                // means ClearSubLayers deletes while that handle is still open.
                var hr = FwpmSubLayerCreateEnumHandle0(_engineHandle, IntPtr.Zero, out enumHandle);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmSubLayerCreateEnumHandle0", hr);
                }

                // uint.MaxValue asks for all entries in one call. A null template lists the
                // sub-layers of every provider, and only those carrying this provider's key are
                // yielded.
                hr = FwpUClnt.FwpmSubLayerEnum0(_engineHandle, enumHandle, uint.MaxValue, out var entriesBuffer, out var returned);
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmSubLayerEnum0", hr);
                }
                var subLayers = entriesBuffer.ToArray<FwpUClnt.FWPM_SUBLAYER0>(returned, true);
                foreach (var subLayer in subLayers)
                {
                    if (!IntPtr.Zero.Equals(subLayer.providerKey))
                    {
                        if (subLayer.providerKey != _identifiers.ProviderKey)
                        {
                            continue;
                        }
                        else
                        {
                            yield return subLayer;
                        }

                    }
                }
            }
            finally
            {
                if (!enumHandle.IsNull)
                {
                    var hr = FwpUClnt.FwpmSubLayerDestroyEnumHandle0( _engineHandle, enumHandle);
                    if (HRESULT.S_OK != hr)
                    {
                        throw new WFPException("FwpmSubLayerDestroyEnumHandle0", hr);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one managed sub-layer.
        /// </summary>
        /// <param name="key">Deletes sub layers with this GUID.</param>
        public void DeleteSubLayer(Guid key)
        {
            var hr = FwpUClnt.FwpmSubLayerDeleteByKey0(_engineHandle, key);
            // A missing sub-layer counts as deleted. One that still holds filters returns an error
            // and throws.
            if (HRESULT.S_OK != hr && FWP_E_SUBLAYER_NOT_FOUND != hr)
            {
                throw new WFPException("FwpmSubLayerDeleteByKey0", hr);
            }
        }

        /// <summary>
        /// Deletes any/all sublayers managed by this provider.
        /// </summary>
        public void ClearSubLayers()
        {
            foreach (var s in GetSubLayers())
            {
                DeleteSubLayer(s.subLayerKey);
            }
        }
        /// <summary>
        /// Create and configures all of the available sublayers.
        /// </summary>
        private void AddSubLayers()
        {
            // GetAllSubLayers must list the sub-layer of every layer that GetSubLayer maps.
            // Otherwise AddFilter on that layer would name a sub-layer that was never created.
            foreach (var guid in GetAllSubLayers())
            {
                var subLayer = new FwpUClnt.FWPM_SUBLAYER0()
                {
                    subLayerKey = guid,
                    displayData = new FwpUClnt.FWPM_DISPLAY_DATA0
                    {
                        name = guid.ToString(),
                    },
                    weight = 0xFFFF,
                    flags = _persistentRules
                        ? FwpUClnt.FWPM_SUBLAYER_FLAG.FWPM_SUBLAYER_FLAG_PERSISTENT
                        : FwpUClnt.FWPM_SUBLAYER_FLAG.FWPM_SUBLAYER_FLAG_NONE,
                };
                subLayer.providerKey.Assign(_identifiers.ProviderKey);

                // 0xFFFF is the largest 16-bit sub-layer weight, which puts these sub-layers ahead
                // of lower-weighted ones. An existing sub-layer with the same key is kept
                // unchanged, so repeating Initialize succeeds.
                var hr = FwpUClnt.FwpmSubLayerAdd0(_engineHandle, ref subLayer,IntPtr.Zero);
                if (HRESULT.S_OK != hr && FWP_E_ALREADY_EXISTS != hr)
                {
                    throw new WFPException("FwpmSubLayerAdd0", hr);
                }
            }
        }

        public IEnumerable<Guid> GetAllSubLayers()
        {
            // Twelve keys, one for each layer handled in GetSubLayer.
            var subLayers = new List<Guid>(12) {
            _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V4,
            _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V6,
            _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4,
            _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6,
            _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4,
            _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6,
            _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4,
            _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6,
            _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD,
            _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD,
            _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD,
            _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD,
            };
            return subLayers;
        }

        public Guid GetSubLayer(Guid layerKey)
        {
            if(layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V4)
            {
                return _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V4;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_CONNECT_V6)
            {
                return _identifiers.SUBLAYER_ALE_AUTH_CONNECT_V6;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4)
            {
                return _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6)
            {
                return _identifiers.SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V4)
            {
                return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V6)
            {
                return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V4)
            {
                return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V6)
            {
                return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD )
            {
                return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD)
            {
                return _identifiers.SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD)
            {
                return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD;
            }
            if (layerKey == FwpUClnt.FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD)
            {
                return _identifiers.SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD;
            }
            // Only the twelve layers above have a sub-layer. The public AddFilter overloads use
            // just the four ALE auth layers, but the internal overload accepts any layer key.
            throw new Exception($"Sublayer not found for {layerKey}");
        }

        #endregion

        #region Transaction accessors
        /// <summary>
        /// Automatically manages a WFP changset by wrapping it in a transaction object.
        /// </summary>
        /// <returns>Transaction object that wraps begin/commit/abort</returns>
        public Transaction BeginTransaction()
        {
            return new Transaction(_engineHandle);
        }

        /// <summary>
        /// Automatically manage a WFP transaction with an object and a correct commit/abort sequence
        /// </summary>
        public class Transaction : IDisposable
        {
            /// <summary>
            /// Prepares to use a transaction, should be wrapped in a "using" clause or used with Dispose. When
            /// prepared, begins the WFP transaction.
            /// </summary>
            /// <param name="engineHandle">handle from an opened WFP filtering engine</param>
            public Transaction(FwpUClnt.HFWPENG engineHandle)
            {
                // The raw engine handle is borrowed, not owned, so the transaction must be
                // disposed before the FilteringEngine that created it.
                _engineHandle = engineHandle;
                // Flags 0 begins a read-write transaction. A session holds at most one transaction
                // at a time, so beginning a second one before the first is disposed fails.
                var hr = FwpUClnt.FwpmTransactionBegin0(_engineHandle, 0); 
                if (HRESULT.S_OK != hr)
                {
                    throw new WFPException("FwpmTransactionBegin0",hr);
                }
                // This is set only after Begin succeeded, so a failed constructor leaves nothing
                // to commit or abort.
                _transactionCreated = true;
            }
            /// <summary>
            /// Finalises the object without clearing the transaction. We assume anything left open should be reverted.
            /// </summary>
            ~Transaction() { 
                Dispose(false);
            }

            /// <summary>
            /// Checks if the transaction SHOULD be committed or if the transaction needs to be aborted, then handles the commit or abort action.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Shared function manages disposing of the transaction object and committing or aborting the final state after being setup.
            /// </summary>
            /// <param name="disposing">false on the finalizer thread, where a failure is not thrown</param>
            /// <exception cref="WFPException">throws exception if the abort or commit fails.</exception>
            protected virtual void Dispose(bool disposing)
            {
                // Without Success the transaction is aborted. Commit or abort runs once; if either
                // throws, the flag stays set and a later Dispose or the finalizer tries again.
                if (_transactionCreated)
                {
                    if (_transactionSuccessful)
                    {
                        var hr = FwpUClnt.FwpmTransactionCommit0(_engineHandle);
                        if (HRESULT.S_OK != hr && disposing)
                        {
                            throw new WFPException("FwpmTransactionCommit0",hr);
                        }
                    }
                    else
                    {
                        var hr = FwpUClnt.FwpmTransactionAbort0(_engineHandle);
                        if (HRESULT.S_OK != hr && disposing)
                        {
                            throw new WFPException("FwpmTransactionAbort0", hr);
                        }
                    }
                    _transactionCreated = false;

                }
            }

            /// <summary>
            /// Calling this method when you're ready to commit the changes.
            /// If not called the transaction will be discarded.
            /// </summary>
            public void Success()
            {
                // This must be called before Dispose. Calling it afterwards has no effect because
                // the transaction is already finished.
                _transactionSuccessful = true;
            }
            private FwpUClnt.HFWPENG _engineHandle;
            private bool _transactionCreated;
            private bool _transactionSuccessful;
        }
        #endregion
        private IWFPIdentifiers _identifiers;
        private FwpUClnt.SafeHFWPENG _engineHandle;
        private bool _persistentRules;

        internal static Dictionary<string, object> CreateErrorContext(IWFPRuleIdentifier ruleId, bool permit, bool output, bool v6, IPPROTO[] protocols, string[] localRules, string[] remoteRules, string[] processExecutables)
        {
            // Null arrays are stored as empty arrays, so readers of the context never meet null.
            return new Dictionary<string, object> { 
                [nameof(ruleId)] = ruleId, 
                [nameof(permit)] = permit, 
                [nameof(output)] = output, 
                [nameof(v6)] = v6, 
                [nameof(protocols)]=protocols??new IPPROTO[0], 
                [nameof(localRules)]=localRules??new string[0], 
                [nameof(remoteRules)]=remoteRules??new string[0], 
                [nameof(processExecutables)]=processExecutables ?? new string[0]
            };
        }
    }
}
#pragma warning restore CS0612 // Type or member is obsolete
