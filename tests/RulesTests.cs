/*
 * Checks three rules outside the server flow: IniParser's matching of sections and keys, the range
 * Job keeps Priority in, and how AddFile fills Job's two file lists in step.
 */
using System.IO;
using CustomerApp;
using MBInterfacesNS;
using Xunit;

namespace JobList.Tests
{
    public class RulesTests
    {
        [Fact]
        public void IniParserMatchesNamesInAnyCaseAndSkipsCommentsAndBlankLines()
        {
            string path = Path.GetTempFileName();
            // The section is "[mb]" in lower case, the spaces around "=" are trimmed, and the ";
            // Verify=1" comment is skipped, so MB has no Verify while Other's is found as "0".
            File.WriteAllLines(path, new[] { "; a comment", "", "[mb]", "jobid = A1", "; Verify=1", "[Other]", "Verify=0" });
            IniParser parser = new IniParser(path);
            File.Delete(path);

            Assert.Equal("A1", parser.GetSetting("MB", "JOBID"));
            Assert.Null(parser.GetSetting("MB", "Verify"));
            Assert.Null(parser.GetSetting("None", "JOBID"));
            Assert.Equal("0", parser.GetSetting("other", "verify"));
        }

        [Fact]
        public void PriorityIsKeptWithinOneToTen()
        {
            Job job = new Job();
            // Values outside 1 to 10 are moved to the nearest end: 0 gives 1 and 15 gives 10.
            job.Priority = 0;
            Assert.Equal(1, job.Priority);
            job.Priority = 15;
            Assert.Equal(10, job.Priority);
            job.Priority = 5;
            Assert.Equal(5, job.Priority);
        }

        [Fact]
        public void AddFileKeepsRootedFileListInStepWithFileList()
        {
            Job job = new Job();
            job.AddFile("data");
            // Without a second argument AddFile records false in RootedFileList, so both lists
            // gain one entry for each call.
            job.AddFile("root", true);
            Assert.Equal(new[] { "data", "root" }, job.FileList);
            Assert.Equal(new[] { false, true }, job.RootedFileList);
        }
    }
}
