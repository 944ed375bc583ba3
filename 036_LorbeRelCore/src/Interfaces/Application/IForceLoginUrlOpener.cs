/*
 * Opens a Uri asynchronously and separately decides, per link, whether ShouldAttachTrustPass
 * applies to it.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Application;

public interface IForceLoginUrlOpener
{
    Task OpenUrl(Uri uri);

    bool ShouldAttachTrustPass(Uri link);
}
