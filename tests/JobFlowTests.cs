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
    /// Program.Main does, with its folder (settings and jobs) in a temporary directory and
    /// another working directory.
    /// </summary>
    public class JobFlowFixture : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format gives a fresh folder name on every run, so no files are left from
        /// another run; Dispose deletes the folder with everything in it.
        /// </summary>
        public readonly string AppDir = Path.Combine(Path.GetTempPath(), "JobListTests" + Guid.NewGuid().ToString("N"));
        public readonly CustomerAppUI Form;
        private Process server;
        private readonly List<string> serverOutput = new List<string>();

        public JobFlowFixture()
        {
            // WriteJob drops its .job files into this jobs subfolder, and the form is pointed at
            // AppDir through its appDir field.
            Directory.CreateDirectory(Path.Combine(AppDir, "jobs"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JobList.exe.config"), Path.Combine(AppDir, "JobList.exe.config"));
            // The working directory is set to the temp root, not AppDir, so a file the form finds
            // in AppDir was reached through appDir and not through a relative path.
            Environment.CurrentDirectory = Path.GetTempPath();
            StartServer();
            // If the form never reaches the connected title, WaitFor throws inside the
            // constructor, and no fixture exists for Dispose to clean up, so the server process is
            // killed here before rethrowing.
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

        public void StartServer()
        {
            // Clearing the list lets ServerSaid after a restart see only lines from the new
            // process.
            lock (serverOutput) serverOutput.Clear();
            server = new Process();
            // The exe path is quoted so a base directory with spaces stays a single argument to
            // mono.
            server.StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBServer.exe") + "\"");
            server.StartInfo.UseShellExecute = false;
            server.StartInfo.RedirectStandardOutput = true;
            // Output lines arrive on another thread, hence the lock; e.Data is null when the
            // stream ends, which ServerSaid skips.
            server.OutputDataReceived += (s, e) => { lock (serverOutput) serverOutput.Add(e.Data); };
            server.Start();
            server.BeginOutputReadLine();
            WaitFor(() => ServerSaid("listening"));
        }

        public void StopServer()
        {
            server.Kill();
            server.WaitForExit();
        }

        private CustomerAppUI StartForm()
        {
            CustomerAppUI form = null;
            // The form is created on the same thread that runs its message loop, because a Windows
            // Forms control belongs to the thread that made it; the outer method polls the
            // captured variable.
            Thread ui = new Thread(() =>
            {
                form = new CustomerAppUI();
                form.appDir = AppDir;
                Application.Run(form);
            });
            // Windows Forms needs a single-threaded apartment; as a background thread, the running
            // message loop does not keep the test host alive.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // Control.Invoke throws until the window handle exists, so the handle is awaited
            // before the title is read.
            WaitFor(() => form != null && form.IsHandleCreated);
            WaitFor(() => (string)form.Invoke((Func<string>)(() => form.Text)) == "JobList For DCMburner - Connected to Server");
            return form;
        }

        /// <summary>
        /// Runs read on the UI thread; fails when that thread does not answer within 30 seconds.
        /// </summary>
        public T OnUI<T>(Func<T> read)
        {
            // BeginInvoke with a bounded wait is used instead of Invoke, so a UI thread that is
            // stuck fails the test after 30 seconds instead of hanging it; EndInvoke returns
            // read's result or rethrows its exception.
            IAsyncResult call = Form.BeginInvoke(read);
            Assert.True(call.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)), "UI thread not responding");
            return (T)Form.EndInvoke(call);
        }

        public bool ServerSaid(string text)
        {
            // The text is matched as a substring of any line received so far from the current
            // server process.
            lock (serverOutput) return serverOutput.Exists(line => line != null && line.Contains(text));
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is checked before the timeout, so a condition that is already true
            // returns at once; otherwise it is polled every 100 ms until 30 seconds pass.
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(100);
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Reaches private members such as timer1_Tick or ServerConnect by name; a name that
            // matches no method leaves GetMethod with null, and the call then throws.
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

        private static readonly string ExistingData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBServer.exe");

        private string WriteJob(string jobID, string data, string copies)
        {
            string path = Path.Combine(app.AppDir, "jobs", jobID);
            // The lines form a [MB] section that the form reads through IniParser, so the key case
            // does not matter.
            File.WriteAllLines(path + ".job", new[] { "[MB]", "JOBID=" + jobID, "COPIES=" + copies, "DISCTYPE=CD",
                "PrintLabel=label.prn", "DATA=" + data, "Verify=1" });
            return path;
        }

        private string DropJob(string jobID, string data, string copies)
        {
            string path = WriteJob(jobID, data, copies);
            // The timer's handler is called directly on the UI thread, and OnUI returns only after
            // that scan of the jobs folder has finished.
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
            string job = DropJob("T1", ExistingData, "2");

            Assert.True(File.Exists(job + ".JRQ"));
            // This line shows how the form maps the .job file: JOBID fills JobID, UserJobID and
            // VolumeLabel, DISCTYPE=CD becomes CD_DATA, Verify=1 becomes True, and Priority is 1
            // although the file gives none.
            Assert.True(app.ServerSaid("SubmitJob(JobID=T1, UserJobID=T1, VolumeLabel=T1, Count=2, DiscType=CD_DATA, PrintFile=label.prn, Files="
                + ExistingData + ", Verify=True, Priority=1)"));
            JobFlowFixture.WaitFor(() => File.Exists(job + ".INP"));
            JobFlowFixture.WaitFor(() => File.Exists(job + ".DON"));
            Assert.Equal("Job Complete : T1", app.OnUI(() => app.Form.Controls["label1"].Text));
        }

        [Fact]
        public void JobWithMissingDataEndsAsError()
        {
            string job = DropJob("T2", Path.Combine(app.AppDir, "missing.dat"), "1");

            JobFlowFixture.WaitFor(() => File.Exists(job + ".ERR"));
            Assert.Equal("Job  Failed : T2", app.OnUI(() => app.Form.Controls["label1"].Text));
        }

        [Fact]
        public void JobDroppedAgainReplacesTheFilesOfItsEarlierRun()
        {
            string job = Path.Combine(app.AppDir, "jobs", "T3");
            // Empty leftovers from an earlier run of T3; once the job completes, the non-empty
            // .DON shows that the new run wrote it again.
            File.WriteAllText(job + ".JRQ", "");
            File.WriteAllText(job + ".DON", "");

            DropJob("T3", ExistingData, "1");

            Assert.False(File.Exists(job + ".job"));
            JobFlowFixture.WaitFor(() => app.OnUI(() => app.Form.Controls["label1"].Text) == "Job Complete : T3");
            Assert.False(File.Exists(job + ".INP"));
            Assert.NotEqual(0, new FileInfo(job + ".DON").Length);
        }

        [Fact]
        public void JobWhoseCopiesAreNotANumberIsSubmittedAsInvalid()
        {
            string job = WriteJob("T4", ExistingData, "two");
            // BeginInvoke is used instead of OnUI because the tick opens a modal "Invalid Job."
            // box and does not return until the box is closed.
            app.Form.BeginInvoke((Action)(() => JobFlowFixture.Call(app.Form, "timer1_Tick", app.Form, EventArgs.Empty)));

            JobFlowFixture.WaitFor(() => app.ServerSaid("SubmitJob(JobID=T4, UserJobID=T4, VolumeLabel=T4, Count=0,"));
            // Closes the "Invalid Job." message box.
            JobFlowFixture.WaitFor(() => app.OnUI(() =>
            {
                // The lambda returns true once it has closed an open form other than the main one,
                // so WaitFor keeps trying until the box appears. OnUI still gets through because
                // the modal loop keeps handling messages.
                foreach (Form open in Application.OpenForms)
                {
                    if (open != app.Form)
                    {
                        open.Close();
                        return true;
                    }
                }
                return false;
            }));
            JobFlowFixture.WaitFor(() => File.Exists(job + ".JRQ"));
        }

        [Fact]
        public void WhileTheServerIsDownTheWindowRespondsAndJobsWaitForTheReconnect()
        {
            app.StopServer();
            // ServerConnect is queued without waiting, and the title is then read with OnUI.
            // Getting the title back while the server is down shows that the window keeps
            // responding.
            app.Form.BeginInvoke((Action)(() => JobFlowFixture.Call(app.Form, "ServerConnect")));
            JobFlowFixture.WaitFor(() => app.OnUI(() => app.Form.Text) == "JobList For DCMburner - NOT CONNECTED TO SERVER");
            string job = WriteJob("T5", ExistingData, "1");
            // Leaves time for a scan of the jobs folder while not connected.
            Thread.Sleep(6000);

            // The form is not told to reconnect; the connected title and the .JRQ for the job that
            // waited show that it reconnects by itself and then submits the job.
            app.StartServer();

            JobFlowFixture.WaitFor(() => app.OnUI(() => app.Form.Text) == "JobList For DCMburner - Connected to Server");
            JobFlowFixture.WaitFor(() => File.Exists(job + ".JRQ"));
        }

        [Fact]
        public void AdminClientReceivesTheEventsOfASubmittedJob()
        {
            // A second client beside the form, using the remoting registrations already configured
            // in this test process.
            IMBServer server = RemotingHelper.GetObject<IMBServer>();
            IMBAdmin admin = server.ConnectAdmin("admin");
            RemoteEventProxy proxy = new RemoteEventProxy(ref admin);
            List<string> events = new List<string>();
            // Events are delivered on remoting threads, hence the lock; each is stored as
            // "category jobID userID msg", the same layout the assertions use.
            proxy.OnStatus += (src, e) => { lock (events) events.Add(e.Category + " " + e.JobID + " " + e.UserID + " " + e.Msg); };
            Job job = new Job();
            job.JobID = "AD1";
            job.Count = 1;
            job.AddFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MBServer.exe"));

            Assert.True(server.ConnectUser("admin-user").SubmitJob(job));

            JobFlowFixture.WaitFor(() => { lock (events) return events.Contains("normal AD1 admin-user JobComplete 100%"); });
            // The jobqueue report is raised inside SubmitJob before it returns, so it is already
            // in the list once JobComplete has arrived.
            Assert.Contains("jobqueue AD1 admin-user job submitted", events);
        }

        [Fact]
        public void HidesToTrayAndShowsAgainOnDoubleClick()
        {
            // After start the form hides itself to the tray.
            JobFlowFixture.WaitFor(() => !app.OnUI(() => app.Form.Visible));
            Assert.True(app.OnUI(() =>
            {
                // The handler is called and Visible is read in the same UI call, so no later event
                // can change it in between.
                JobFlowFixture.Call(app.Form, "notifyIcon1_MouseDoubleClick", app.Form, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                return app.Form.Visible;
            }));
        }

        [Fact]
        public void StatusWhileNotConnectedChangesNothing()
        {
            // A separate form on the test thread that never connects; a status sent to it must
            // leave the .JRQ in place and the label at its initial "Wait...".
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
