/*
 * Admin contract: status events, job replacement, enum-selected commands with untyped Array
 * arguments and results, and a site snapshot.
 */
using System;

namespace MBInterfacesNS
{
    public interface IMBAdmin
    {
        event EventHandler<AdminEventArgs> OnStatus;
        bool ReplaceJob(Job inJob);
        Array AdminCommand(RemoteEventProxy.enumCommands command, Array args);
        SiteInformation GetSiteInformation();
    }
}
