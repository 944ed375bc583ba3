/*
 * Empty connection target that the specialty popup exposes as its fastest country and fastest city
 * entries.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class Fastest : IConnectionTarget;
