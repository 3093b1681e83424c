/*
 * Carries one status notification from the admin side: a category plus the job, user, message and
 * system it concerns, with optional disc and drive numbers and a level. The class is marked
 * serializable so that handlers in another process can receive it.
 */
using System;

namespace MBInterfacesNS
{
    /// <summary>
    /// Information passed to the event handler when IMBAdmin raises
    /// a status event related to the queue/system status.
    /// </summary>
    [Serializable()]
    public class AdminEventArgs : EventArgs
    {
        public enum enumCategory { normal, alert, error, jobqueue, userlist };

        public enumCategory Category;
        public string JobID;
        public string UserID;
        public string Msg;
        public int DiscNum;
        public int DriveNum;
        public int System;
        public int Level;

        public AdminEventArgs(enumCategory cat, string jobID, string userID, string msg, int iSystem)
        {
            Category = cat;
            JobID = jobID;
            UserID = userID;
            Msg = msg;
            System = iSystem;
            // -1 means no disc or drive applies. Level is not assigned by this constructor, so it
            // stays 0.
            DiscNum = -1;
            DriveNum = -1;
        }

        public AdminEventArgs(enumCategory cat, string jobID, string userID, string msg, int iSystem, int discNum, int driveNum)
        {
            Category = cat;
            JobID = jobID;
            UserID = userID;
            Msg = msg;
            System = iSystem;
            DiscNum = discNum;
            DriveNum = driveNum;
        }

        /// <summary>
        /// This is the message form. Category is fixed to normal and Level is filled in, while disc
        /// and drive are set to -1.
        /// </summary>
        public AdminEventArgs(string jobID, string userID, string msg, int iSystem, int iLevel)
        {
            Category = enumCategory.normal;
            JobID = jobID;
            UserID = userID;
            Msg = msg;
            System = iSystem;
            Level = iLevel;
            DiscNum = -1;
            DriveNum = -1;
        }
    }
}
