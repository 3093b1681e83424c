using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace MBInterfacesNS
{
    [Serializable()]
    public class RemoteUserEventProxy : MarshalByRefObject
    {
        private IMBUser mSource;
        public enum enumCommands { GetCDTemplates, GetSystemNames };
        public enumCommands Command;
        public event EventHandler<JobEventArgs> OnStatus;

        /// <summary>
        /// Used by the .NET remoting system to create a lease on this object.
        /// Returning null gives the object an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Same relay pattern as RemoteEventProxy, for job events on the user connection.
        /// </summary>
        public RemoteUserEventProxy(ref IMBUser RemoteUserObject)
        {
            mSource = RemoteUserObject;
            mSource.OnStatus += StatusEventHandler;
        }

        /// <summary>
        /// OneWay stops one unresponsive client from blocking the server's event loop.
        /// </summary>
        [OneWay()]
        public void StatusEventHandler(object src, JobEventArgs e)
        {
            // Raising with no subscriber throws; because the call is OneWay, the exception is lost
            // instead of reaching the server.
            OnStatus(src, e);
        }
    }
}
