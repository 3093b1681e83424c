using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace MBInterfacesNS
{
    /// <summary>
    /// Subscribing a client delegate straight onto a remote event would need the server to load
    /// client types; this object lives on the client and relays instead.
    /// </summary>
    [Serializable()]
    public class RemoteEventProxy : MarshalByRefObject
    {
        private IMBAdmin mSource;
        public enum enumCommands { GetJobQueue, GetUserList, DMUtility, CancelJob, ReleaseJob, HoldJob, Online, Offline, Shutdown, GetSystemNames, ChangeJobPosition };
        public enumCommands Command;
        public event EventHandler<AdminEventArgs> OnStatus;

        /// <summary>
        /// Used by the .NET remoting system to create a lease on this object.
        /// Returning null gives the object an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Subscribes in the constructor and never unsubscribes, so the source keeps this proxy
        /// reachable as long as it lives.
        /// </summary>
        public RemoteEventProxy(ref IMBAdmin RemoteObject)
        {
            mSource = RemoteObject;
            mSource.OnStatus += StatusEventHandler;
        }

        /// <summary>
        /// OneWay lets the server fire without waiting for or seeing exceptions from a slow or dead
        /// client.
        /// </summary>
        [OneWay()]
        public void StatusEventHandler(object src, AdminEventArgs e)
        {
            // Throws NullReferenceException if no handler is attached yet; attach OnStatus before
            // events can arrive.
            OnStatus(src, e);
        }
    }
}
