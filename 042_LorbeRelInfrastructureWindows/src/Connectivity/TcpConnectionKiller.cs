/*
 * Closes the TCP connections whose local address equals a given IPv4 address, optionally sparing
 * one process. It reads the system TCP table with the process ID that owns each row and keeps the
 * rows whose local address matches. If a process is excluded, it also drops the rows that process
 * owns. It then writes each remaining row back with the delete state, which asks the system to
 * tear that connection down.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Windows.Connectivity;

public class TcpConnectionKiller : ITcpConnectionKiller
{
    public void KillTcpConnections(IPAddress ipAddress, int? excludedProcessId = null)
    {
        // The argument asks for the table unsorted, which is fine because every matching row is
        // handled no matter its order.
        var tcpTable = IpHlpApi.GetTcpTable2(false);
        if (excludedProcessId != null)
        {
            var mibTcpRowList = FilterExcludedPid(GetMibTcpRowsByLocalAddress(ipAddress, tcpTable), excludedProcessId);
            KillTcpConnectionsRows(mibTcpRowList);
        }
        else
        {
            var mibTcpRowList = GetMibTcpRowsByLocalAddress(ipAddress, tcpTable);
            KillTcpConnectionsRows(mibTcpRowList);
        }
    }

    private IList<IpHlpApi.MIB_TCPROW2> FilterExcludedPid(IList<IpHlpApi.MIB_TCPROW2> mibTcpRowList,
        int? excludedProcessId)
    {
        // The comparison lifts the row's process ID into the nullable type, so every row whose
        // owner differs from the excluded ID stays in the list.
        return mibTcpRowList.Where(x => x.dwOwningPid != excludedProcessId).ToList();
    }

    private static void KillTcpConnectionsRows(IList<IpHlpApi.MIB_TCPROW2> mibTcpRowList)
    {
        foreach (var mibTcpRow in mibTcpRowList)
        {
            // This row carries only the connection's addresses and ports. Setting its state to the
            // delete value makes SetTcpEntry close that connection rather than change it.
            MIB_TCPROW mibTcpRowToKill = new()
            {
                dwLocalAddr = (uint)mibTcpRow.dwLocalAddr,
                dwLocalPort = mibTcpRow.dwLocalPort,
                dwRemoteAddr = (uint)mibTcpRow.dwRemoteAddr,
                dwRemotePort = mibTcpRow.dwRemotePort,
                dwState = MIB_TCP_STATE.MIB_TCP_STATE_DELETE_TCB
            };
            IpHlpApiPInvoke.SetTcpEntry(in mibTcpRowToKill);
        }
    }

    private static IList<IpHlpApi.MIB_TCPROW2> GetMibTcpRowsByLocalAddress(IPAddress ipAddress,
        IpHlpApi.MIB_TCPTABLE2 tcpTable2)
    {
        var rows = new List<IpHlpApi.MIB_TCPROW2>();
        foreach (var row in tcpTable2.table)
            if (row.dwLocalAddr == new Vanara.PInvoke.Ws2_32.IN_ADDR(ipAddress.GetAddressBytes()))
                rows.Add(row);
        return rows;
    }
}
