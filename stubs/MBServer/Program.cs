// Stand-in for the burn server. The real server drives disc-publishing hardware and is not part of
// this project; this console program plays it on 127.0.0.1 so that JobList.exe and the library's
// example can run. It burns nothing: a job's status events follow each other after a short pause,
// and the job completes when every file in its FileList exists on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using MBInterfacesNS;

namespace MBServer
{
    class Program
    {
        static void Main()
        {
            RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
            Console.WriteLine("MBServer stand-in listening.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Calls each handler on its own; a handler whose client has gone away is dropped.
        /// </summary>
        internal static void Raise<T>(ref EventHandler<T> handlers, object src, T e) where T : EventArgs
        {
            if (handlers == null)
            {
                return;
            }
            foreach (EventHandler<T> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(src, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("  client gone, handler dropped: " + ex.Message);
                    handlers -= handler;
                }
            }
        }
    }

    /// <summary>
    /// The well-known Singleton: keeps the connected users and the one admin object.
    /// </summary>
    public class MBServer : MarshalByRefObject, IMBServer
    {
        internal static readonly string[] SystemNames = { "Burner1", "Burner2" };
        internal static readonly MBAdmin Admin = new MBAdmin();
        internal static int JobCount;
        private static readonly Dictionary<string, MBUser> users = new Dictionary<string, MBUser>();

        public override object InitializeLifetimeService() { return null; }

        internal static int UserCount
        {
            get { lock (users) return users.Count; }
        }

        public IMBUser ConnectUser(string userID)
        {
            Console.WriteLine("ConnectUser(" + userID + ")");
            MBUser user = new MBUser(userID);
            lock (users) users[userID] = user;
            Admin.Report(new AdminEventArgs(AdminEventArgs.enumCategory.userlist, "", userID, "user connected", 0));
            return user;
        }

        public IMBAdmin ConnectAdmin(string userID)
        {
            Console.WriteLine("ConnectAdmin(" + userID + ")");
            return Admin;
        }

        public bool Disconnect(string userID)
        {
            bool known;
            lock (users) known = users.Remove(userID);
            Console.WriteLine("Disconnect(" + userID + ") -> " + known);
            if (known)
            {
                Admin.Report(new AdminEventArgs(AdminEventArgs.enumCategory.userlist, "", userID, "user disconnected", 0));
            }
            return known;
        }
    }

    public class MBUser : MarshalByRefObject, IMBUser
    {
        private readonly string userID;
        public event EventHandler<JobEventArgs> OnStatus;

        public MBUser(string userID)
        {
            this.userID = userID;
        }

        public override object InitializeLifetimeService() { return null; }

        public bool SubmitJob(Job inJob)
        {
            Console.WriteLine(string.Format("SubmitJob(JobID={0}, UserJobID={1}, VolumeLabel={2}, Count={3}, DiscType={4}, PrintFile={5}, Files={6}, Verify={7}, Priority={8}) from {9}",
                inJob.JobID, inJob.UserJobID, inJob.VolumeLabel, inJob.Count, inJob.DiscType, inJob.PrintFile,
                string.Join(";", inJob.FileList), inJob.Verify, inJob.Priority, userID));
            if (string.IsNullOrEmpty(inJob.JobID) || inJob.Count < 1 || inJob.FileList.Count == 0)
            {
                Console.WriteLine("  rejected");
                return false;
            }
            MBServer.Admin.Report(new AdminEventArgs(AdminEventArgs.enumCategory.jobqueue, inJob.JobID, userID, "job submitted", 0));
            new Thread(() => Run(inJob)) { IsBackground = true }.Start();
            return true;
        }

        private void Run(Job job)
        {
            Interlocked.Increment(ref MBServer.JobCount);
            Status(JobEventArgs.enumCategory.InQueue, job, 0);
            Status(JobEventArgs.enumCategory.PreProcess, job, 0);
            Status(JobEventArgs.enumCategory.Ready, job, 0);
            for (int percent = 0; percent <= 100; percent += 25)
            {
                Status(JobEventArgs.enumCategory.Process, job, percent);
            }
            bool dataFound = job.FileList.TrueForAll(path => File.Exists(path) || Directory.Exists(path));
            Interlocked.Decrement(ref MBServer.JobCount);
            if (dataFound)
            {
                Status(JobEventArgs.enumCategory.JobComplete, job, 100);
            }
            else
            {
                Status(JobEventArgs.enumCategory.Fail, job, 0);
            }
        }

        private void Status(JobEventArgs.enumCategory category, Job job, int percent)
        {
            Thread.Sleep(500);
            string msg = category + " " + percent + "%";
            Console.WriteLine("  OnStatus " + job.JobID + ": " + msg);
            Program.Raise(ref OnStatus, this, new JobEventArgs(category, job, msg, percent));
            AdminEventArgs.enumCategory adminCategory = category == JobEventArgs.enumCategory.Fail
                ? AdminEventArgs.enumCategory.error : AdminEventArgs.enumCategory.normal;
            MBServer.Admin.Report(new AdminEventArgs(adminCategory, job.JobID, userID, msg, 0));
        }

        public Array UserCommand(RemoteUserEventProxy.enumCommands command, Array args)
        {
            Console.WriteLine("UserCommand(" + command + ") from " + userID);
            if (command != RemoteUserEventProxy.enumCommands.GetSystemNames)
            {
                throw new NotSupportedException();
            }
            return MBServer.SystemNames;
        }

        public bool ReplaceJob(Job inJob) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The admin side: reports what the server does and describes its one site.
    /// </summary>
    public class MBAdmin : MarshalByRefObject, IMBAdmin
    {
        public event EventHandler<AdminEventArgs> OnStatus;

        public override object InitializeLifetimeService() { return null; }

        internal void Report(AdminEventArgs e)
        {
            Console.WriteLine("  admin event " + e.Category + ": " + e.JobID + " " + e.UserID + " " + e.Msg);
            Program.Raise(ref OnStatus, this, e);
        }

        public SiteInformation GetSiteInformation()
        {
            Console.WriteLine("GetSiteInformation()");
            Site site = new Site();
            site.JobCount = MBServer.JobCount;
            site.UserCount = MBServer.UserCount;
            DMInformation dm = new DMInformation();
            foreach (string name in MBServer.SystemNames)
            {
                SystemInformation system = new SystemInformation();
                system.Name = name;
                system.Online = true;
                dm.Systems.Add(system);
            }
            site.DMInfo.Add(dm);
            SiteInformation info = new SiteInformation();
            info.Sites.Add(site);
            return info;
        }

        public bool ReplaceJob(Job inJob) { throw new NotSupportedException(); }

        public Array AdminCommand(RemoteEventProxy.enumCommands command, Array args) { throw new NotSupportedException(); }
    }
}
