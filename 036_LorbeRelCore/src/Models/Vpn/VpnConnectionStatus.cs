/*
 * Immutable VPN state paired with the server it refers to and a connection id. Equality compares
 * the state and, when both sides have a server name, also the server id; ConnectionId plays no
 * part in it. ToString prints "None" for the server when no name is present. BuildEmptyStatus
 * gives a Disconnected status with a blank server description and Guid.Empty.
 */
using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Vpn
{
    public class VpnConnectionStatus : IEquatable<VpnConnectionStatus>
    {
        public VpnConnectionStatus(VpnState state, ServerDescription serverDescription, Guid connectionId)
        {
            // A server description may be null only while the state is FindingServer; every other
            // state runs Guard.NotNull on it.
            if (state != VpnState.FindingServer)
            {     
                Guard.NotNull(serverDescription, nameof(serverDescription));
            }
            State = state;
            ConnectionId = connectionId;
           
            // Presence of a server is judged by a non-empty name, not by the id; Equals and
            // ToString both branch on this flag.
            HasServerValue = !string.IsNullOrEmpty(serverDescription?.ServerConnectRelatedInfo?.Name);

            Description = serverDescription;
        }

        public bool IsUnderConnection()
        {
            return State == VpnState.Connected || State == VpnState.Connecting;
        }

        public bool IsTryingToConnect()
        {
            return State == VpnState.Connected || State == VpnState.Connecting || State == VpnState.FindingServer;
        }

        public readonly Guid ConnectionId;
            
        public bool HasServerValue { get; }

        public VpnState State { get; }

        public ServerDescription Description { get; }

        #region IEquatable

        public override bool Equals(object obj)
        {
            return Equals(obj as VpnConnectionStatus);
        }

        public override int GetHashCode()
        {
            // Hashing on State alone is consistent with Equals, because every path that returns
            // true has already required equal states.
            return State.GetHashCode();
        }

        public bool Equals(VpnConnectionStatus other)
        {
            if (other == null)
            {
                return false;
            }

            // If neither side has a server, only the states are compared; if just one side has a
            // server, they are unequal; if both do, the state and server id must match. For
            // example, Connected on server 5 equals Connected on server 5 even when the
            // ConnectionIds differ.
            if (!HasServerValue && !other.HasServerValue)
            {
                return State == other.State;
            }

            if (HasServerValue && !other.HasServerValue)
            {
                return false;
            }

            if (!HasServerValue && other.HasServerValue)
            {
                return false;
            }

           
            return State == other.State && Description.ServerConnectRelatedInfo.Id.Equals(other.Description.ServerConnectRelatedInfo.Id);
        }

        #endregion

        public static VpnConnectionStatus BuildEmptyStatus()
        {
            return new VpnConnectionStatus(VpnState.Disconnected, new ServerDescription(), Guid.Empty);
        }

        public override string ToString()
        {
            return $"State: {State}. Server: {(HasServerValue ? Description.ServerConnectRelatedInfo.Name : "None")}";
        }
    }
}
