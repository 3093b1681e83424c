/*
 * Carries one job status notification to user-side handlers: the Job itself, a category, a
 * message, the percent done, the system, a level and optional disc and drive numbers. The class is
 * serializable so that it can reach handlers in another process.
 */
using System;

namespace MBInterfacesNS
{
    /// <summary>
    /// Information passed to the event handler when the user proxy raises a status event.
    /// </summary>
    [Serializable()]
    public class JobEventArgs : EventArgs
    {
        public enum enumCategory { InQueue, PreProcess, Ready, Process, CopyComplete, JobComplete, Fail, Canceled, Held, None };

        public enumCategory Category;
        public Job Job;
        public int DiscNum;
        public int DriveNum;
        public string Msg;
        public int Percent;
        public int System;
        public int Level;

        /// <summary>
        /// This is the progress form. System and Level stay 0, and disc and drive are set to -1.
        /// </summary>
        public JobEventArgs(enumCategory cat, Job job, string msg, int percent)
        {
            Category = cat;
            Job = job;
            Msg = msg;
            Percent = percent;
            DiscNum = -1;
            DriveNum = -1;
        }

        public JobEventArgs(enumCategory cat, Job job, string msg, int system, int percent, int discNum, int driveNum)
        {
            Category = cat;
            Job = job;
            Msg = msg;
            System = system;
            Percent = percent;
            DiscNum = discNum;
            DriveNum = driveNum;
        }

        /// <summary>
        /// This is the message form. Category is not assigned, so it keeps its default first
        /// member, InQueue, and Percent stays 0.
        /// </summary>
        public JobEventArgs(Job job, string msg, int system, int level)
        {
            Job = job;
            Msg = msg;
            System = system;
            Level = level;
            DiscNum = -1;
            DriveNum = -1;
        }
    }
}
