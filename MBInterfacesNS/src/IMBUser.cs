/*
 * User contract: job status events, submitting or replacing jobs, and enum-selected commands over
 * untyped Arrays.
 */
using System;

namespace MBInterfacesNS
{
    public interface IMBUser
    {
        event EventHandler<JobEventArgs> OnStatus;
        bool ReplaceJob(Job inJob);
        bool SubmitJob(Job inJob);
        Array UserCommand(RemoteUserEventProxy.enumCommands command, Array args);
    }
}
