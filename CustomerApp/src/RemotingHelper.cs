using System;
using System.Runtime.Remoting;

namespace CustomerApp
{
    /// <summary>
    /// Hands out proxies for the well-known client types that RemotingConfiguration.Configure
    /// registered from the config file.
    /// </summary>
    public static class RemotingHelper
    {
        /// <summary>
        /// A proxy for T at the url the config file gives, or null when T is not registered.
        /// </summary>
        public static T GetObject<T>() where T : class
        {
            foreach (WellKnownClientTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
            {
                if (entry.ObjectType == typeof(T))
                {
                    return (T)Activator.GetObject(typeof(T), entry.ObjectUrl);
                }
            }
            return null;
        }
    }
}
