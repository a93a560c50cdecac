/*
 * Holds one job's status and the details of its last run. The state store keeps one of these per
 * job name and writes it as JSON, with both enum properties written by name rather than by number
 * through the string enum converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Utilities.Jobs.State
{
    public class JobState
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public JobStatus CurrentStatus { get; set; }
        public DateTime? LastBeginDateTime { get; set; }
        public DateTime? LastEndDateTime { get; set; }
        public Exception LastException { get; set; }
        public string LastMessage { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType LastMessageType { get; set; }

        public JobState()
        {
            CurrentStatus = JobStatus.IDLE;
        }

        /// <summary>
        /// Shallow copy: the Exception instance is shared, and the other fields are values or
        /// immutable strings.
        /// </summary>
        public JobState(JobState that)
        {
            this.CurrentStatus = that.CurrentStatus;
            this.LastBeginDateTime = that.LastBeginDateTime;
            this.LastEndDateTime = that.LastEndDateTime;
            this.LastException = that.LastException;
            this.LastMessage = that.LastMessage;
            this.LastMessageType = that.LastMessageType;
        }
    }
}
