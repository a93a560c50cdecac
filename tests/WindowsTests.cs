/*
 * Checks two helpers: one writes an event log entry into a fresh temporary store and reads the
 * newest Application entry back, and the other starts two renamed sleep processes and checks that
 * stopping them by name ends both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Utilities.Tests
{
    public class WindowsTests
    {
        [Fact]
        public void WritesAnEntryToTheEventLog()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Points Mono's event log at the empty folder, so the last entry read is this test's.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);

            WindowsEventLog.Create(EventLogEntryType.Warning, "UtilitiesTests", "disk almost full");

            var entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Last();
            Assert.Equal("UtilitiesTests", entry.Source);
            Assert.Equal("disk almost full", entry.Message);
            Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
        }

        [Fact]
        public void EndsEveryProcessOfAName()
        {
            // Random suffix keeps the name unique, so only these copies are stopped.
            var name = "slp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var program = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", program);
            var processes = Enumerable.Range(0, 2).Select(i => Process.Start(program, "60")).ToList();

            WindowsProcessutils.StopAllProcesses(name);

            // Exiting within 10 seconds, long before the 60-second sleep ends, shows the stop
            // worked.
            Assert.All(processes, process => Assert.True(process.WaitForExit(10000)));
            File.Delete(program);
        }
    }
}
