/*
 * Describes one disc burn job that a client fills in and hands to SubmitJob or ReplaceJob. The
 * constructor creates the four lists empty and sets the merge file and system name to empty
 * strings. It also sets the write speed to the WRITE_SPEED_MAX constant, stamps the local time and
 * records the name of the user running the process, all of which callers may overwrite. Files go
 * in through the AddFile overloads, which keep the path list index-aligned with either the rooted
 * flags or the title and performer lists. Nearly every property is a plain field wrapper; Priority
 * is the one that changes its input.
 */
using System;
using System.Collections.Generic;

namespace MBInterfacesNS
{
    [Serializable()]
    public class Job
    {
        /// <summary>
        /// A new Job starts at InQueue because the constructor leaves status at its default first
        /// member.
        /// </summary>
        public enum JOBSTATUS { InQueue, InPreprocess, Ready, InProcess, Complete, Failed, Delete, Canceling, Hold };
        
        public enum TYPEOFDISC { CD_AUDIO, CD_DATA, DVD, BD, BD_RE };
        
        public enum BURNTYPE { TAO, DAO }; 
        
        public enum DIAMETERRESOLUTION { OneMM, OneTenthMM };

        public enum SESSIONTYPE { Open, Closed }
        
        /// <summary>
        /// These are public static fields and not readonly, so any code can change them for every
        /// Job. The constructor reads WRITE_SPEED_MAX when it sets the default speed.
        /// </summary>
        public static UInt32 WRITE_SPEED_MIN = 0xFFFFFFFF;
        
        public static UInt32  WRITE_SPEED_MAX = 0x80000000;

        /// <summary>
        /// Holds one path per added file. The first two AddFile overloads also put one flag into
        /// rootedFileList at the same index.
        /// </summary>
        private List<string> fileList;
        private List<bool> rootedFileList;
        private string mergeFile;
        private List<string> titleList;
        private string albumTitle;
        private string albumPerformer;
        private List<string> performerList;
        private bool inputIsISO;
        private bool streamModeOnly;
        private bool testDontBurn;
        private DateTime timeStamp;
        private string volumeLabel;
        private JOBSTATUS status;
        private TYPEOFDISC discType;
        private BURNTYPE burnType;
        private UInt32 writeSpeed;
        private SESSIONTYPE sessionType;
        private bool verify;
        /// <summary>
        /// Starts at 0 because the constructor never assigns it, which is below the 1 to 10 range
        /// that the Priority setter enforces.
        /// </summary>
        private int priority;
        private int count;
        private string jobID;
        private string userJobID;
        private string userID;
        private string printFile;
        private string discImage;
        private string systemName;
        private int pregap;
        private DIAMETERRESOLUTION diameterResolution;
        private int outerDiameter;
        private int innerDiameter;

        //C'tor - sets defaults.
        public Job()
        {
            fileList = new List<string>();
            titleList = new List<string>();
            performerList = new List<string>();
            rootedFileList = new List<bool>();

            streamModeOnly = false;
            testDontBurn = false;

            // Only these two strings get empty defaults. VolumeLabel, JobID, PrintFile and the
            // other strings stay null until they are set.
            MergeFile = "";
            SystemName = "";
            WriteSpeed = WRITE_SPEED_MAX;
            // This is the local time when the object was built. It can be replaced through
            // TimeStamp.
            timeStamp = DateTime.Now;

            //Set default user ID name. Can be overridden by using a UserID connect method in the user object.  
            UserID = System.Environment.UserName;
        }

        public List<string> FileList
        {
            get { return fileList; }
            // Replacing this list does not touch RootedFileList, so swap both together to keep the
            // flags aligned with the paths.
            set { fileList = value; }
        }

        public List<bool> RootedFileList
        {
            get { return rootedFileList; }
            set { rootedFileList = value; }
        }

        public string MergeFile
        {
            get { return mergeFile; }
            set { mergeFile = value; }
        }

        public List<string> TitleList
        {
            get { return this.titleList; }
            set { this.titleList = value; }
        }


        public string AlbumTitle
        {
            get { return this.albumTitle; }
            set { this.albumTitle = value; }
        }
        public string AlbumPerformer
        {
            get { return this.albumPerformer; }
            set { this.albumPerformer = value; }
        }

        public List<string> PerformerList
        {
            get { return this.performerList; }
            set { this.performerList = value; }
        }
        
        /// <summary>
        /// This is the only virtual member, so a derived class can change how ISO input is
        /// reported.
        /// </summary>
        public virtual bool InputIsISO
        {
            get { return inputIsISO; }
            set { inputIsISO = value; }
        }

        public bool StreamModeOnly
        {
            get { return this.streamModeOnly; }
            set { this.streamModeOnly = value; }
        }

        public bool TestDontBurn
        {
            get { return this.testDontBurn; }
            set { this.testDontBurn = value; }
        }

        public DateTime TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = value; }
        }

        public string VolumeLabel
        {
            get { return this.volumeLabel; }
            set { this.volumeLabel = value; }
        }

        public JOBSTATUS Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public TYPEOFDISC DiscType
        {
            get { return this.discType; }
            set { this.discType = value; }
        }

        public BURNTYPE BurnType
        {
            get { return this.burnType; }
            set { this.burnType = value; }
        }

        /// <summary>
        /// The constructor defaults this to WRITE_SPEED_MAX, and no range check is applied when it
        /// is set.
        /// </summary>
        public UInt32 WriteSpeed
        {
            get { return this.writeSpeed; }
            set { this.writeSpeed = value; }
        }

        public SESSIONTYPE SessionType
        {
            get { return this.sessionType; }
            set { this.sessionType = value; }
        }

        public bool Verify
        {
            get { return this.verify; }
            // Both branches end up storing the given value, so this acts as a plain setter.
            set {
                if (value != true) verify = false;
                else if (value == true) verify = value; 
            }
        }

        public int Priority
        {
            get { return this.priority; }
            // Clamps the value to the range 1 to 10: 0 or -5 becomes 1, 15 becomes 10, and 7 stays
            // 7.
            set {

                if (value < 1)
                {
                    this.priority = 1;
                }
                else if (value > 10)
                {
                    this.priority = 10;
                }
                else
                {
                    this.priority = value;
                }
            }
        }

        public int Count
        {
            get { return this.count; }
            set { this.count = value; }
        }

        public string JobID
        {
            get { return this.jobID; }
            set { this.jobID = value; }
        }

        public string UserJobID
        {
            get { return this.userJobID; }
            set { this.userJobID = value; }
        }

        public string UserID
        {
            get { return this.userID; }
            set { this.userID = value; }
        }

        public string PrintFile
        {
            get { return this.printFile; }
            set { this.printFile = value; }
        }

        public string DiscImage
        {
            get { return this.discImage; }
            set { this.discImage = value; }
        }

        public string SystemName
        {
            get { return this.systemName; }
            set { this.systemName = value; }
        }

        public int Pregap
        {
            get { return this.pregap; }
            set { this.pregap = value; }
        }

        public DIAMETERRESOLUTION DiameterResolution
        {
            get { return this.diameterResolution; }
            set { this.diameterResolution = value; }
        }

        public int OuterDiameter
        {
            get { return this.outerDiameter; }
            set { this.outerDiameter = value; }
        }

        public int InnerDiameter
        {
            get { return this.innerDiameter; }
            set { this.innerDiameter = value; }
        }


        /// <summary>
        /// Records the path as not rooted, so the path list and the flag list grow by one each.
        /// </summary>
        public void AddFile(string path)
        {
           this.fileList.Add(path);
           this.rootedFileList.Add(false);
        }
        public void AddFile(string path, bool rooted)
        {
            this.fileList.Add(path);
            this.rootedFileList.Add(rooted);
        }

        /// <summary>
        /// Adds a title and a performer at the path's index but no rooted flag. FileList stays
        /// index-aligned with RootedFileList, or with the title and performer lists, only if this
        /// overload is not mixed with the other two.
        /// </summary>
        public void AddFile(string path, string title, string performer)
        {
            this.fileList.Add(path);
            this.titleList.Add(title);
            this.performerList.Add(performer);
        }


    }
}
