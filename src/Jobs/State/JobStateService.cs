/*
 * Records a job's lifecycle by reading its state from the DAO, changing some fields and saving it
 * back, so each call is persisted immediately. MarkBegin clears the previous run's end time,
 * exception and message. MarkEnd leaves them in place, so an error recorded during a run survives
 * the end of that run.
 */
using System;

namespace Utilities.Jobs.State
{
    public class JobStateService
    {
        public JobStateDAO DAO { get; private set; }

        public JobStateService(JobStateDAO dao)
        {
            this.DAO = dao;
        }

        public JobState Declare(string jobName)
        {
            return DAO.Get(jobName);
        }

        public JobState MarkBegin(string jobName)
        {
            var state = DAO.Get(jobName);
            state.CurrentStatus = JobStatus.RUNNING;
            state.LastBeginDateTime = DateTime.Now;
            state.LastEndDateTime = null;
            state.LastException = null;
            state.LastMessage = null;
            state.LastMessageType = MessageType.EMPTY;
            return DAO.Save(jobName, state);
        }

        /// <summary>
        /// The begin and end times of the previous run are kept; only the message fields are
        /// cleared.
        /// </summary>
        public JobState MarkQueued(string jobName)
        {
            var state = DAO.Get(jobName);
            state.CurrentStatus = JobStatus.QUEUED;
            state.LastException = null;
            state.LastMessage = null;
            state.LastMessageType = MessageType.EMPTY;            
            return DAO.Save(jobName, state);
        }

        /// <summary>
        /// The status is left unchanged. A null exception still sets the type to ERROR, with no
        /// message.
        /// </summary>
        public JobState MarkException(string jobName, Exception e)
        {
            var state = DAO.Get(jobName);
            state.LastException = e;
            if (e != null)
            {
                state.LastMessage = e.Message;
            }
            else
            {
                state.LastMessage = null;
            }
            state.LastMessageType = MessageType.ERROR;
            return DAO.Save(jobName, state);
        }

        public JobState SetLastMessage(string jobName, MessageType messageType, string message)
        {
            var state = DAO.Get(jobName);
            state.LastMessageType = messageType;
            state.LastMessage = message;
            return DAO.Save(jobName, state);
        }

        public JobState MarkEnd(string jobName)
        {
            var state = DAO.Get(jobName);
            state.CurrentStatus = JobStatus.IDLE;
            state.LastEndDateTime = DateTime.Now;
            return DAO.Save(jobName, state);
        }
    }
}
