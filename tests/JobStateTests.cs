/*
 * Tests of JobStateService and JobStateDAO on JobStates.json in a temporary folder, reloading
 * through a new DAO to check what reached the file.
 */
using System;
using System.IO;
using Utilities.Jobs.State;
using Xunit;

namespace Utilities.Tests
{
    public class JobStateTests
    {
        /// <summary>
        /// xUnit builds a new instance per fact, so each fact gets its own empty folder.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void KeepsTheStateOfAJobThroughItsLife()
        {
            var service = new JobStateService(new JobStateDAO(folder));

            // Declare registers a job as IDLE.
            Assert.Equal(JobStatus.IDLE, service.Declare("sync").CurrentStatus);
            var begun = service.MarkBegin("sync");
            Assert.Equal(JobStatus.RUNNING, begun.CurrentStatus);
            Assert.Null(begun.LastEndDateTime);
            Assert.Equal(JobStatus.QUEUED, service.MarkQueued("sync").CurrentStatus);
            var failed = service.MarkException("sync", new InvalidOperationException("boom"));
            // MarkException records the error as last message but leaves the status as it was.
            Assert.Equal(JobStatus.QUEUED, failed.CurrentStatus);
            Assert.Equal(MessageType.ERROR, failed.LastMessageType);
            Assert.Equal("boom", failed.LastMessage);
            service.SetLastMessage("sync", MessageType.WARN, "slow");
            var ended = service.MarkEnd("sync");

            // A new DAO reads only the file, so this checks what was saved; the WARN message
            // replaced the error text while the exception stayed.
            var reloaded = new JobStateDAO(folder).Get("sync");
            Assert.Equal(JobStatus.IDLE, reloaded.CurrentStatus);
            Assert.Equal(begun.LastBeginDateTime, reloaded.LastBeginDateTime);
            Assert.Equal(ended.LastEndDateTime, reloaded.LastEndDateTime);
            Assert.Equal(MessageType.WARN, reloaded.LastMessageType);
            Assert.Equal("slow", reloaded.LastMessage);
            Assert.Equal("boom", reloaded.LastException.Message);
        }

        [Fact]
        public void MarkBeginClearsTheLastRun()
        {
            var service = new JobStateService(new JobStateDAO(folder));
            // The job need not be declared first.
            service.MarkException("sync", new Exception("boom"));
            service.MarkEnd("sync");

            var begun = service.MarkBegin("sync");

            Assert.Null(begun.LastEndDateTime);
            Assert.Null(begun.LastException);
            Assert.Null(begun.LastMessage);
            Assert.Equal(MessageType.EMPTY, begun.LastMessageType);
        }

        [Fact]
        public void AnUnreadableFileStartsEmptyAndIsRewritten()
        {
            // With unreadable content the DAO starts with no jobs, and Get then adds the job and
            // rewrites the file.
            File.WriteAllText(Path.Combine(folder, "JobStates.json"), "{ not json");

            var dao = new JobStateDAO(folder);
            Assert.Empty(dao.GetAll());
            dao.Get("sync");

            Assert.Contains("sync", new JobStateDAO(folder).GetAll().Keys);
        }
    }
}
