/*
 * Fields shared by the request types: the queue URL that replies go to, Lang, SystemLang, the job
 * status id, a debug flag and a retry count.
 */
namespace Utilities.SQS.Requests
{
    public class BaseRequest
    {
        public string ResponseQueueUrl { get; set; }
        public string Lang { get; set; }
        public string SystemLang { get; set; }
        public long JobStatusId { get; set; }
        public bool Debug { get; set; }
        public int RetryCount { get; set; }
    }
}
