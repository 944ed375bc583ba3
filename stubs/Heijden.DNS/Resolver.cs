// Stand-in for Heijden.DNS's Resolver: A and AAAA lookups sent over UDP to the given servers in turn.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Heijden.DNS
{
    /// <summary>
    /// Answers are never cached here, so every Resolve sends fresh queries, while Heijden.DNS's
    /// Resolver keeps a response cache, switched on by default through UseCache.
    /// </summary>
    public class Resolver
    {
        private const ushort TypeA = 1;
        private const ushort TypeAaaa = 28;
        private const ushort ClassIn = 1;

        private readonly IPEndPoint[] _dnsServers;
        private ushort _nextId = (ushort)Random.Shared.Next(ushort.MaxValue);

        public Resolver(IPEndPoint[] dnsServers)
        {
            _dnsServers = dnsServers ?? throw new ArgumentNullException(nameof(dnsServers));
        }

        public int TimeOut { get; set; } = 1;

        public int Retries { get; set; } = 3;

        /// <summary>
        /// The host's IPv4 and IPv6 addresses; an IP literal comes back as it is.
        /// </summary>
        public IPHostEntry Resolve(string hostName)
        {
            var entry = new IPHostEntry { HostName = hostName, Aliases = Array.Empty<string>() };
            if (IPAddress.TryParse(hostName, out var literal))
            {
                entry.AddressList = new[] { literal };
                return entry;
            }

            var addresses = new List<IPAddress>();
            addresses.AddRange(Query(hostName, TypeA));
            addresses.AddRange(Query(hostName, TypeAaaa));
            entry.AddressList = addresses.ToArray();
            return entry;
        }

        private List<IPAddress> Query(string name, ushort type)
        {
            for (var attempt = 0; attempt < Retries; attempt++)
            {
                foreach (var server in _dnsServers)
                {
                    var id = unchecked(_nextId++);
                    try
                    {
                        using var client = new UdpClient(server.AddressFamily);
                        client.Client.ReceiveTimeout = TimeOut * 1000;
                        var request = BuildQuery(id, name, type);
                        client.Send(request, request.Length, server);
                        var remote = new IPEndPoint(IPAddress.Any, 0);
                        var response = client.Receive(ref remote);
                        var answers = ParseAnswers(response, id, type, out var answered);
                        if (answered)
                        {
                            return answers;
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }
            }

            return new List<IPAddress>();
        }

        private static byte[] BuildQuery(ushort id, string name, ushort type)
        {
            var message = new List<byte>();
            var header = new byte[12];
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(0), id);
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), 0x0100); // recursion desired
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(4), 1); // one question
            message.AddRange(header);
            foreach (var label in name.TrimEnd('.').Split('.'))
            {
                var bytes = Encoding.ASCII.GetBytes(label);
                message.Add((byte)bytes.Length);
                message.AddRange(bytes);
            }

            message.Add(0);
            message.Add((byte)(type >> 8));
            message.Add((byte)type);
            message.Add(0);
            message.Add((byte)ClassIn);
            return message.ToArray();
        }

        /// <summary>
        /// answered is false for a reply to another query or a server failure, so the next server is asked.
        /// </summary>
        private static List<IPAddress> ParseAnswers(byte[] response, ushort id, ushort type, out bool answered)
        {
            var result = new List<IPAddress>();
            answered = false;
            if (response.Length < 12 || BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(0)) != id)
            {
                return result;
            }

            var flags = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(2));
            var responseCode = flags & 0x000F;
            // NOERROR and NXDOMAIN are answers; any other code lets the next server try.
            if ((flags & 0x8000) == 0 || (responseCode != 0 && responseCode != 3))
            {
                return result;
            }

            answered = true;
            var questions = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(4));
            var answerCount = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(6));
            var offset = 12;
            for (var i = 0; i < questions; i++)
            {
                offset = SkipName(response, offset) + 4;
            }

            for (var i = 0; i < answerCount && offset < response.Length; i++)
            {
                offset = SkipName(response, offset);
                var recordType = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(offset));
                var length = BinaryPrimitives.ReadUInt16BigEndian(response.AsSpan(offset + 8));
                offset += 10;
                if (recordType == type && (length == 4 || length == 16))
                {
                    result.Add(new IPAddress(response.AsSpan(offset, length)));
                }

                offset += length;
            }

            return result;
        }

        private static int SkipName(byte[] message, int offset)
        {
            while (offset < message.Length)
            {
                var length = message[offset];
                if (length == 0)
                {
                    return offset + 1;
                }

                // A compression pointer takes two bytes and ends the name.
                if ((length & 0xC0) == 0xC0)
                {
                    return offset + 2;
                }

                offset += length + 1;
            }

            return offset;
        }
    }
}
