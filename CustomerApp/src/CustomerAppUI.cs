/*
 * Watches the jobs folder beside the executable, turns each .job settings file into a disc job for
 * a remote burning server, and shows that job's progress on a small form that lives in the
 * notification area. Load configures remoting from the config file. Shown then blocks in
 * ServerConnect until the server accepts the user, after which the event proxy routes status
 * reports to OnStatus. timer1 submits jobs every five seconds and renames each file to .JRQ, and
 * OnStatus renames it on to .INP and then to .DON or .ERR as the server reports progress.
 * userInitialized gates the timer, the status handler and the disconnect on close.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Collections.Generic;

namespace CustomerApp
{
    public partial class CustomerAppUI : System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private Label label1;
        private ProgressBar progressBar1;
        private NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timer2;

        /// <summary>
        /// Null whenever no server connection is held. ServerConnect clears it first and loops
        /// until ConnectUser fills it.
        /// </summary>
        private MBInterfacesNS.IMBUser m_MyUser;
        /// <summary>
        /// Holds the proxy that relays this user's status events to OnStatus. A new one is created
        /// on each successful connect.
        /// </summary>
        private MBInterfacesNS.RemoteUserEventProxy m_EventProxy;

        /// <summary>
        /// Set only after a user was obtained and the system names were requested. Until then the
        /// tick, the status handler and the close handler all do nothing.
        /// </summary>
        private bool userInitialized;

        public CustomerAppUI()
        {
            InitializeComponent();
          
        }

        internal CustomerApp.Properties.Settings CASettings;
        /// <summary>
        /// Guards Form1_Shown so that ServerConnect is started from there at most once.
        /// </summary>
        internal bool firstTime = true;
        /// <summary>
        /// Folder of the executable. The jobs subfolder under it holds the request files in every
        /// stage.
        /// </summary>
        internal string appDir = Path.GetDirectoryName(Application.ExecutablePath);

         private System.Collections.ArrayList CDTemplateList;
        internal string userName;
        /// <summary>
        /// Written by OnStatus and timer1_Tick for the most recent job. Each call sets these fields
        /// before it reads them.
        /// </summary>
        internal string activeJobId1;
        internal string ProgressString;
        internal long progressOfJob1;
        internal string JobUserID;
        internal string OldFilename1;
        internal string NewFilename1;

        /// <summary>
        /// Creates the per-run state: the empty template list, the settings and the user name that
        /// later identifies this client in ConnectUser and Disconnect.
        /// </summary>
        private void Form1_Load(System.Object sender, System.EventArgs e)
        {
            CDTemplateList = new System.Collections.ArrayList();
            CASettings = new CustomerApp.Properties.Settings();
            userName = System.Environment.UserName;
            // The settings are read from JobList.exe.config beside the program, whatever the working
            // directory. This must run before any RemotingHelper lookup.
            System.Runtime.Remoting.RemotingConfiguration.Configure(Path.Combine(appDir, "JobList.exe.config"), false);
            this.Shown += new System.EventHandler(Form1_Shown);

        }



        /// <summary>
        /// Minimizing hides the window from the taskbar. notifyIcon1_MouseDoubleClick is the way
        /// back.
        /// </summary>
        private void Form1_Resize(object sender, System.EventArgs e)
        {
            if ((FormWindowState.Minimized == this.WindowState))
            {
                this.Hide();
            }
        }

        private void Form1_Shown(object sender, System.EventArgs e)
        {
            // Connecting when the form is first shown rather than in Load lets the window appear
            // before the retry loop starts.
            if (firstTime)
            {
                ServerConnect();
                firstTime = false;
            }
        }

        /// <summary>
        /// Blocks until connected, and is entered from three places: the first Shown event, a
        /// failed GetSystemNames, and a submit that threw in timer1_Tick. The title shows the
        /// state: not connected while retrying, connected once the event proxy is set up.
        /// </summary>
        private void ServerConnect()
        {
            userInitialized = false;
            m_MyUser = null;
            this.Text = "JobList For DCMburner - NOT CONNECTED TO SERVER";

            // Retries every 5 seconds until ConnectUser returns a user. This method does not
            // return before that happens, unless the form is closed meanwhile, which ends the
            // program.
            do
            {
                MBInterfacesNS.IMBServer MBServer = RemotingHelper.GetObject<MBInterfacesNS.IMBServer>();

                // Any exception, such as one from an unreachable server, is swallowed. It counts
                // as a failed attempt and leads to the wait below.
                try
                {
                    m_MyUser = MBServer.ConnectUser(this.userName);
                }
                catch
                {
                }
                if (m_MyUser != null)
                {

                    // This runs before userInitialized is set. If the request fails,
                    // GetSystemNames enters ServerConnect again, which resets the flags and
                    // retries from the start.
                    GetSystemNames();
                    userInitialized = true;

                    // Status reports reach OnStatus through this proxy. A report that arrives on
                    // another thread is re-posted to the UI thread there.
                    m_EventProxy = new MBInterfacesNS.RemoteUserEventProxy(ref m_MyUser);
                    m_EventProxy.OnStatus += OnStatus;
                    this.Text = "JobList For DCMburner - Connected to Server";

                    //we have completely successfully completed
                    //initializing the module now
                }
                else
                {
                    // The window's messages are handled while waiting, so that it stays painted
                    // and can be closed.
                    for (int wait = 0; wait < 50 && !this.IsDisposed; wait++)
                    {
                        // Fifty passes of 100 ms give the five seconds between attempts, and the
                        // loop stops early once the form has been disposed.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                }

            }
            while (m_MyUser == null && !this.IsDisposed);

            // A form closed while waiting ends the program here: Mono's message loop misses that
            // close and would go on with no window.
            if (this.IsDisposed)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Before a connection exists there is nothing to disconnect. Errors from the server are
        /// swallowed so that closing the window is never held up.
        /// </summary>
        private void CustomerAppUI_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!this.userInitialized)
            {
                return;
            }

            MBInterfacesNS.IMBServer MBServer = RemotingHelper.GetObject<MBInterfacesNS.IMBServer>();

            if (MBServer != null)
            {
                try
                {
                    MBServer.Disconnect(this.userName);
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Shows one status report from the server and moves the job's request file to its next
        /// stage. Reports that arrive before userInitialized is set are dropped.
        /// </summary>
        public void OnStatus(object src, MBInterfacesNS.JobEventArgs e)
        {
            if (!this.userInitialized)
            {

                return;
            }

            if (this.InvokeRequired)
            {
                // BeginInvoke posts the same call to the UI thread and returns at once. On that
                // second run InvokeRequired is false and the switch below executes.
                this.BeginInvoke(new System.EventHandler<MBInterfacesNS.JobEventArgs>(OnStatus),
                    new object[] {
                    src,
                    e
                });
                return;
            }

            // File stages for a job named A: A.JRQ becomes A.INP on Process, then A.DON on
            // JobComplete, CopyComplete or Canceled, or A.ERR on Fail. Each rename needs its
            // source file, so a stage reported out of order only updates the display.
            switch (e.Category)
            {
                case MBInterfacesNS.JobEventArgs.enumCategory.InQueue:
                    this.activeJobId1 = e.Job.JobID;                  
                    this.JobUserID = e.Job.UserJobID;
                    this.ProgressString = "In Queue";
                    this.progressOfJob1 = 0;
                    this.label1.Text = "Job in Queue : " + this.JobUserID ;
                    // The progress bar keeps its default range of 0 to 100, so a Percent outside
                    // that range makes setting Value throw.
                    this.progressBar1.Value = e.Percent;
                    break;

                case MBInterfacesNS.JobEventArgs.enumCategory.PreProcess:
                    this.activeJobId1 = e.Job.JobID;                  
                 
                    this.ProgressString = "Preprocessing";
                    this.progressOfJob1 =e.Percent;

                    this.JobUserID = e.Job.UserJobID;
                    this.label1.Text = "Job Preprocessing : " + this.JobUserID ;
                    this.progressBar1.Value = e.Percent;
                    break;

                case MBInterfacesNS.JobEventArgs.enumCategory.Ready:
                    this.activeJobId1 = e.Job.JobID;                  
                    this.ProgressString = "Ready";
                    this.progressOfJob1 = 0;
                    this.JobUserID = e.Job.UserJobID;
                    this.label1.Text = "Job Ready : " +this.JobUserID ;
                    this.progressBar1.Value = e.Percent;
                    break;

                case MBInterfacesNS.JobEventArgs.enumCategory.Process:
                    this.ProgressString = "Burn & Print";
                    this.activeJobId1 = e.Job.JobID;
                    this.progressOfJob1 = e.Percent;
                    this.JobUserID = e.Job.UserJobID;
                    // JobUserID is the JOBID read from the .job file. This path therefore points
                    // at the file renamed in timer1_Tick only when JOBID equals that file's base
                    // name, for example jobs\A.job holding JOBID=A.
                    OldFilename1 = this.appDir + "\\jobs\\" + JobUserID + ".JRQ";
                    NewFilename1 = System.IO.Path.ChangeExtension(OldFilename1, ".INP");
                    // File.Move throws when the source file is missing. The check lets repeated or
                    // out-of-order reports pass without touching any file.
                    // A file of the new name left by an earlier job of the same name is replaced.
                    if ((System.IO.File.Exists(OldFilename1) == true))
                    {                    
                        System.IO.File.Delete(NewFilename1);
                        System.IO.File.Move(OldFilename1, NewFilename1);
                    }

                    this.label1.Text = "Job Burn & Print : " + this.JobUserID;
                    this.progressBar1.Value = e.Percent;
                    break;

                case MBInterfacesNS.JobEventArgs.enumCategory.JobComplete:
                    this.ProgressString = "Job Complete";
                    this.activeJobId1 = e.Job.JobID;                  
                    this.progressOfJob1 = 0;
                    this.JobUserID = e.Job.UserJobID;
                    OldFilename1 = this.appDir + "\\jobs\\" + JobUserID + ".INP";
                    NewFilename1 = System.IO.Path.ChangeExtension(OldFilename1, ".DON");
                    if ((System.IO.File.Exists(OldFilename1) == true))
                    {
                        System.IO.File.Delete(NewFilename1);
                        System.IO.File.Move(OldFilename1, NewFilename1);
                    }

                    this.label1.Text = "Job Complete : " + this.JobUserID ;
                    this.progressBar1.Value = e.Percent;

                    break;

                // Handled like JobComplete: the .INP file moves to .DON.
                case MBInterfacesNS.JobEventArgs.enumCategory.CopyComplete:

                    this.ProgressString = "Copy Complete";
                    this.activeJobId1 = e.Job.JobID;
                    
                    this.progressOfJob1 = 0;
                    this.JobUserID = e.Job.UserJobID;
                    OldFilename1 = this.appDir + "\\jobs\\" + JobUserID + ".INP";
                    NewFilename1 = Path.ChangeExtension(this.OldFilename1, ".DON");
                    if ((File.Exists(this.OldFilename1) == true))
                    {
                        File.Delete(this.NewFilename1);
                        File.Move(this.OldFilename1, this.NewFilename1);
                    }

                    this.label1.Text = "Copy Complete : " + this.JobUserID;
                    this.progressBar1.Value = e.Percent;

                    break;

                case MBInterfacesNS.JobEventArgs.enumCategory.Canceled:
                   
                    this.ProgressString = "Canceled";
                    this.activeJobId1 = e.Job.JobID;                  
                    this.progressOfJob1 = 0;
                    this.JobUserID = e.Job.UserJobID;
                    this.OldFilename1 = this.appDir + "\\jobs\\" + JobUserID + ".INP";
                    this.NewFilename1 = System.IO.Path.ChangeExtension(this.OldFilename1, ".DON");
                    if ((System.IO.File.Exists(this.OldFilename1) == true))
                    {
                        System.IO.File.Delete(this.NewFilename1);
                        System.IO.File.Move(this.OldFilename1, this.NewFilename1);
                    }

                    this.label1.Text = "Job  Canceled : " + this.JobUserID ;
                    this.progressBar1.Value = e.Percent;

                    break;


                // Unlike the other reporting cases, this one leaves activeJobId1 as it was.
                case MBInterfacesNS.JobEventArgs.enumCategory.Fail:
                    this.ProgressString = "Failed";
                    this.progressOfJob1 = 0;
                    this.JobUserID = e.Job.UserJobID;
                    this.OldFilename1 = this.appDir + "\\jobs\\" + this.JobUserID + ".INP";
                    this.NewFilename1 = System.IO.Path.ChangeExtension(this.OldFilename1, ".ERR");
                    if ((System.IO.File.Exists(this.OldFilename1) == true))
                    {
                        System.IO.File.Delete(this.NewFilename1);
                        System.IO.File.Move(this.OldFilename1, this.NewFilename1);
                    }

                    this.label1.Text = "Job  Failed : " + this.JobUserID;
                    this.progressBar1.Value = e.Percent;
                    break;

                // Held and None reports leave the display unchanged.
                case MBInterfacesNS.JobEventArgs.enumCategory.Held:
                    break;


                case MBInterfacesNS.JobEventArgs.enumCategory.None:
                    break;
            }
        }

        private void SystemNamecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks the server for its system names; the reply is not read here. A failure is taken as
        /// a lost connection: once the message box is dismissed, ServerConnect blocks until the
        /// client is reconnected.
        /// </summary>
        private void GetSystemNames()
        {
            try
            {
                m_MyUser.UserCommand(MBInterfacesNS.RemoteUserEventProxy.enumCommands.GetSystemNames, null);
            }
            catch
            {
                MessageBox.Show("Error: Lost server connection.  Press OK to reconnect.");
                ServerConnect();
            }
        }

        /// <summary>
        /// Opening the system list requests the names from the server again each time.
        /// </summary>
        private void SystemNamecomboBox_DropDown(object sender, EventArgs e)
        {
            GetSystemNames();
        }

        /// <summary>
        /// Stopping the timer first keeps another tick from starting while a message box or
        /// ServerConnect pumps messages. It is restarted after the folder has been processed.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            string pathToIniFile = appDir + "\\jobs\\";
            // With no jobs folder the tick does nothing, and the next tick looks again five
            // seconds later.
            if ((Directory.Exists(pathToIniFile) == true))
            {
                // Get all ini files.
                string[] iniFiles = Directory.GetFiles(appDir + "\\jobs\\", "*.job");

                foreach (string iniFile in iniFiles)
                {
                    // Read in all the settings in the ini file.
                    IniParser iniPrsr1 = new IniParser(iniFile);

                    // Without a connection the loop stops, and the remaining .job files stay in
                    // place for a later tick.
                    if (!userInitialized)
                    {
                        break;
                    }

                    MBInterfacesNS.Job NewJob;
                    NewJob = new MBInterfacesNS.Job();

                    // Use the GetSetting method to get any information
                    // out of the ini file that is needed..
                    this.activeJobId1 = iniPrsr1.GetSetting("MB", "JOBID");
                
                    // JOBID serves as the job ID, the user job ID and the volume label, and
                    // OnStatus builds its file names from it.
                    NewJob.JobID = this.activeJobId1;  
                    NewJob.UserJobID = this.activeJobId1;
                    // Every job is submitted with priority 1.
                    NewJob.Priority = 1;
                    // COPIES that is missing or not a number within Int16 range gives a count of 0.
                    short copies;
                    Int16.TryParse(iniPrsr1.GetSetting("MB", "COPIES"), out copies);
                    NewJob.Count = copies;

                    // Only the exact string "CD" selects a data CD. Any other value, or a missing
                    // one, gives DVD.
                    if (iniPrsr1.GetSetting("MB", "DISCTYPE") == "CD")
                    {
                        NewJob.DiscType = MBInterfacesNS.Job.TYPEOFDISC.CD_DATA;
                    }
                    else
                    {
                        NewJob.DiscType = MBInterfacesNS.Job.TYPEOFDISC.DVD;
                    }

                    // PrintLabel and DATA are passed to the job as read, and only one data path is
                    // added per job.
                    NewJob.PrintFile = iniPrsr1.GetSetting("MB", "PrintLabel");

                    NewJob.AddFile(iniPrsr1.GetSetting("MB", "DATA"));
                    NewJob.VolumeLabel = this.activeJobId1;

                    // Verification is on only for the exact string "1". Any other value turns it
                    // off.
                    if (iniPrsr1.GetSetting("MB", "Verify") == "1")
                    {
                        NewJob.Verify = true;
                    }
                    else
                    {
                        NewJob.Verify = false;
                    }

                    try
                    {
                        // A false return means the server rejected the job. Only an exception is
                        // treated as a lost connection; ServerConnect then blocks until the server
                        // is back, and the loop moves on to the next file.
                        if (!m_MyUser.SubmitJob(NewJob))
                        {
                            MessageBox.Show("Error: Job submittal failed.  Invalid Job.");
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error: Lost server connection.  Press OK to reconnect.");
                        ServerConnect();
                    }

                    string requestFilename = System.IO.Path.ChangeExtension(iniFile, ".JRQ");
                    // The rename happens whether the submit was accepted, rejected or threw, so a
                    // job is never submitted twice from the same file. A request file left by an
                    // earlier job of the same name is replaced.
                    System.IO.File.Delete(requestFilename);
                    System.IO.File.Move(iniFile, requestFilename);
                }

            }
            timer1.Enabled = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Show makes the hidden form visible again, and restoring the window state undoes the
        /// minimize that hid it.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Show();
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        /// <summary>
        /// One-shot: with the default 100 ms interval, the first tick stops the timer and sends the
        /// window to the tray, so after start-up only the notification icon remains.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            timer2.Enabled = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Hide();
        }
    }
    }
