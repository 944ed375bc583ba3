/*
 * Turns a sequence of servers into an array of City groups.
 */
using System.Collections.Generic;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IServerListGrouping
{
    City[] GroupIntoCities(IEnumerable<Server> servers);
}
