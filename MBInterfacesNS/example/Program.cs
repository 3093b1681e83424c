using System;
using System.Runtime.Remoting;

namespace MBInterfacesNS.Example
{
    /// <summary>
    /// The library's admin side: connects as an administrator, prints the site information, then
    /// prints each status event the server raises until Enter is pressed.
    /// </summary>
    class Program
    {
        static void Main()
        {
            RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
            IMBServer server = CustomerApp.RemotingHelper.GetObject<IMBServer>();
            IMBAdmin admin = server.ConnectAdmin(Environment.UserName);

            foreach (Site site in admin.GetSiteInformation().Sites)
            {
                Console.WriteLine("Site: " + site.JobCount + " jobs, " + site.UserCount + " users");
                foreach (DMInformation dm in site.DMInfo)
                {
                    foreach (SystemInformation system in dm.Systems)
                    {
                        Console.WriteLine("  " + system.Name + (system.Online ? " online" : " offline"));
                    }
                }
            }

            // The proxy lives here and relays the server's events, so the server never loads a
            // delegate of this program's.
            RemoteEventProxy proxy = new RemoteEventProxy(ref admin);
            proxy.OnStatus += (src, e) => Console.WriteLine(e.Category + ": job " + e.JobID + ", user " + e.UserID + ", " + e.Msg);
            Console.WriteLine("Press Enter to quit.");
            Console.ReadLine();
        }
    }
}
