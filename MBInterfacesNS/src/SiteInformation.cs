/*
 * Describes the installation as a tree of serializable snapshots: sites hold DM entries, each DM
 * entry holds systems, and each system holds drives. Every constructor creates its lists empty and
 * sets its strings to empty, so a freshly built tree can be walked and printed without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace MBInterfacesNS
{
    [Serializable()]
    public class SiteInformation
    {
        public List<Site> Sites;

        public SiteInformation() 
        {
            Sites = new List<Site>();
        }
    }

    [Serializable()]
    public class Site
    {
        public List<DMInformation> DMInfo;
        public int JobCount;
        public int UserCount;

        public Site()
        {
            DMInfo = new List<DMInformation>();
        }
    }

    [Serializable()]
    public class DriveInformation
    {
        public string DriveLetter;
        public string Name;
        public string MediaTypes;

        public DriveInformation()
        {
            DriveLetter = "";
            Name = "";
            MediaTypes = "";
        }
    }


    [Serializable()]
    public class SystemInformation
    {
        public string Name;
        public string Model;
        /// <summary>
        /// Online and LowDiscSensorState default to false, so an entry nobody has filled in reads
        /// as offline with the low-disc sensor off.
        /// </summary>
        public bool Online;
        public string Printer;
        public string COMPort;
        public bool LowDiscSensorState;
        public string InkLevels;
        public List<DriveInformation> Drives;

        public SystemInformation()
        {
            Name = "";
            Model = "";
            Online = false;
            Printer = "";
            COMPort = "";
            LowDiscSensorState = false;
            InkLevels = "";
            Drives = new List<DriveInformation>();
        }
    }

    [Serializable()]
    public class DMInformation
    {
        /// <summary>
        /// Systems under this DM entry. The list is created empty so that callers can add to it
        /// straight away.
        /// </summary>
        public List<SystemInformation> Systems;
        public DMInformation()
        {
            Systems = new List<SystemInformation>();
        }
    }
}
