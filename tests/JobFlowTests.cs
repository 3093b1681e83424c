using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CustomerApp;
using MBInterfacesNS;
using Xunit;

namespace JobList.Tests
{
    /// <summary>
    /// Starts the stand-in server on loopback and runs the tray form on its own UI thread, as
    /// Program.Main does, with its jobs folder in a temporary directory.
    /// </summary>
    public class JobFlowFixture : IDisposable
    {
        public readonly string AppDir = Path.Combine(Path.GetTempPath(), "JobListTests" + Guid.NewGuid().ToString("N"));
        public readonly CustomerAppUI Form;
        private readonly Process server;
        private readonly List<string> serverOutput = new List<string>();

        public JobFlowFixture()
        {
            string binDir = AppDomain.CurrentDomain.BaseDirectory;
            Environment.CurrentDirectory = binDir;
            Directory.CreateDirectory(Path.Combine(AppDir, "jobs"));

            server = new Process();
            server.StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(binDir, "MBServer.exe") + "\"");
            server.StartInfo.UseShellExecute = false;
            server.StartInfo.RedirectStandardOutput = true;
            server.OutputDataReceived += (s, e) => { lock (serverOutput) serverOutput.Add(e.Data); };
            server.Start();
            server.BeginOutputReadLine();
            try
            {
                Form = StartForm();
            }
            catch
            {
                server.Kill();
                throw;
            }
        }

        private CustomerAppUI StartForm()
        {
            WaitFor(() => ServerSaid("listening"));

            CustomerAppUI form = null;
            Thread ui = new Thread(() =>
            {
                form = new CustomerAppUI();
                form.appDir = AppDir;
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            WaitFor(() => form != null && form.IsHandleCreated);
            WaitFor(() => (string)form.Invoke((Func<string>)(() => form.Text)) == "JobList For DCMburner - Connected to Server");
            return form;
        }

        public T OnUI<T>(Func<T> read)
        {
            return (T)Form.Invoke(read);
        }

        public bool ServerSaid(string text)
        {
            lock (serverOutput) return serverOutput.Exists(line => line != null && line.Contains(text));
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(100);
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public void Dispose()
        {
            server.Kill();
            Directory.Delete(AppDir, true);
        }
    }

    public class JobFlowTests : IClassFixture<JobFlowFixture>
    {
        private readonly JobFlowFixture app;

        public JobFlowTests(JobFlowFixture app)
        {
            this.app = app;
        }

        private string DropJob(string jobID, string data, int copies)
        {
            string path = Path.Combine(app.AppDir, "jobs", jobID);
            File.WriteAllLines(path + ".job", new[] { "[MB]", "JOBID=" + jobID, "COPIES=" + copies, "DISCTYPE=CD",
                "PrintLabel=label.prn", "DATA=" + data, "Verify=1" });
            app.OnUI(() => JobFlowFixture.Call(app.Form, "timer1_Tick", app.Form, EventArgs.Empty));
            return path;
        }

        [Fact]
        public void ConnectsAtStart()
        {
            Assert.Equal("JobList For DCMburner - Connected to Server", app.OnUI(() => app.Form.Text));
            Assert.True(app.ServerSaid("ConnectUser(" + Environment.UserName + ")"));
            Assert.True(app.ServerSaid("UserCommand(GetSystemNames)"));
        }

        [Fact]
        public void JobWithItsDataIsSubmittedBurnedAndEndsDone()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBServer.exe");
            string job = DropJob("T1", data, 2);

            Assert.True(File.Exists(job + ".JRQ"));
            Assert.True(app.ServerSaid("SubmitJob(JobID=T1, UserJobID=T1, VolumeLabel=T1, Count=2, DiscType=CD_DATA, PrintFile=label.prn, Files="
                + data + ", Verify=True, Priority=1)"));
            JobFlowFixture.WaitFor(() => File.Exists(job + ".INP"));
            JobFlowFixture.WaitFor(() => File.Exists(job + ".DON"));
            Assert.Equal("Job Complete : T1", app.OnUI(() => app.Form.Controls["label1"].Text));
        }

        [Fact]
        public void JobWithMissingDataEndsAsError()
        {
            string job = DropJob("T2", Path.Combine(app.AppDir, "missing.dat"), 1);

            JobFlowFixture.WaitFor(() => File.Exists(job + ".ERR"));
            Assert.Equal("Job  Failed : T2", app.OnUI(() => app.Form.Controls["label1"].Text));
        }

        [Fact]
        public void AdminClientReceivesTheEventsOfASubmittedJob()
        {
            IMBServer server = RemotingHelper.GetObject<IMBServer>();
            IMBAdmin admin = server.ConnectAdmin("admin");
            RemoteEventProxy proxy = new RemoteEventProxy(ref admin);
            List<string> events = new List<string>();
            proxy.OnStatus += (src, e) => { lock (events) events.Add(e.Category + " " + e.JobID + " " + e.UserID + " " + e.Msg); };
            Job job = new Job();
            job.JobID = "AD1";
            job.Count = 1;
            job.AddFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBServer.exe"));

            Assert.True(server.ConnectUser("admin-user").SubmitJob(job));

            JobFlowFixture.WaitFor(() => { lock (events) return events.Contains("normal AD1 admin-user JobComplete 100%"); });
            Assert.Contains("jobqueue AD1 admin-user job submitted", events);
        }

        [Fact]
        public void HidesToTrayAndShowsAgainOnDoubleClick()
        {
            JobFlowFixture.WaitFor(() => !app.OnUI(() => app.Form.Visible));
            Assert.True(app.OnUI(() =>
            {
                JobFlowFixture.Call(app.Form, "notifyIcon1_MouseDoubleClick", app.Form, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                return app.Form.Visible;
            }));
        }

        [Fact]
        public void StatusWhileNotConnectedChangesNothing()
        {
            CustomerAppUI form = new CustomerAppUI();
            form.appDir = app.AppDir;
            string request = Path.Combine(app.AppDir, "jobs", "N1.JRQ");
            File.WriteAllText(request, "");
            Job job = new Job();
            job.JobID = job.UserJobID = "N1";

            form.OnStatus(null, new JobEventArgs(JobEventArgs.enumCategory.Process, job, "", 50));

            Assert.True(File.Exists(request));
            Assert.Equal("Wait...", form.Controls["label1"].Text);
        }

        [Fact]
        public void ClosingSendsDisconnect()
        {
            CustomerAppUI form = new CustomerAppUI();
            form.userName = "closing-user";
            JobFlowFixture.Call(form, "ServerConnect");

            JobFlowFixture.Call(form, "CustomerAppUI_FormClosing", form, new FormClosingEventArgs(CloseReason.UserClosing, false));

            JobFlowFixture.WaitFor(() => app.ServerSaid("Disconnect(closing-user) -> True"));
        }
    }
}
