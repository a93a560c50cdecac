using System;
using System.Collections.Generic;
using Amazon.SQS.Model;
using Utilities.Http;
using Utilities.Responses;

namespace Utilities.SQS
{
    public class SQSSender
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(SQSSender));
        private static SQSSender _instance = null;

        /// <summary>
        /// 262,144 bytes, the SQS message size limit. A body of exactly this size already counts as
        /// too big.
        /// </summary>
        private static readonly long SQS_MAX_BYTES = 256 * 1024;

        private PLConfig _config;
        string _agentVersion;
        string _clientVersion;

        public static SQSSender Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SQSSender();
                }

                return _instance;
            }
        }

        public void Initialize(PLConfig config, string agentVersion, string clientVersion)
        {
            _config = config;
            _agentVersion = agentVersion;
            _clientVersion = clientVersion;
        }

        public void SendResponse(string queueUrl, string responseJson, Dictionary<string, string> extraAttributes)
        {
            var sqsClient = AwsClientManager.get().getAmazonSQS();
            
            string messageBody = responseJson;
            // The size is measured in UTF-8 bytes, not characters, so accented text reaches the
            // limit with fewer characters.
            if (System.Text.Encoding.UTF8.GetByteCount(responseJson) >= SQS_MAX_BYTES)
            {
                // Too big to send via SQS, store in S3 and send a pointer
                messageBody = S3Utils.Instance.PutToS3(null, string.Format("sqs/{0}.json", Guid.NewGuid()), messageBody);
            }

            SendMessageRequest request = new SendMessageRequest(queueUrl, messageBody);
            SQSUtils.CopyExtraAttributes(request.MessageAttributes, extraAttributes);
            sqsClient.SendMessage(request);
        }

        public void SendResponse(string queueUrl, BaseResponse response, long jobStatusId)
        {
            SyncStatus status;
            // A response with exception text is tagged ERROR and is also reported to the job
            // status endpoint before the queue send. Any other response is tagged IN_PROGRESS.
            if (response.Exception != null)
            {
                status = SyncStatus.ERROR;
                SendErrorToProgression(jobStatusId, response);
            }
            else
            {
                status = SyncStatus.IN_PROGRESS;
            }

            SendResponse(queueUrl, JSonConverter.ConvertObjectToJSon(response), new Dictionary<string, string>() { { "status", status.ToString() } });
        }

        public void SendCompleted(string queueUrl, int total)
        {
            // The body is the literal DONE, and the total goes in a numeric message attribute.
            SendResponse(queueUrl, "DONE", new Dictionary<string, string>() { { "status", SyncStatus.COMPLETED.ToString() }, { "total", total.ToString() } });
        }

        public void SendEntities(string queueUrl, List<object> entities)
        {
            // An empty list sends nothing, not even an empty batch.
            if (entities.Count == 0)
                return;

            var sqsClient = AwsClientManager.get().getAmazonSQS();

            List<SendMessageBatchRequestEntry> messages = new List<SendMessageBatchRequestEntry>();
            foreach (object entity in entities)
            {
                string messageBody = JSonConverter.ConvertObjectToJSonMinimized(entity);

                LOG.Debug(String.Format("Adding message : {0}", messageBody));
                LOG.Debug(String.Format("Message length: {0}", System.Text.Encoding.UTF8.GetByteCount(messageBody)));

                if (System.Text.Encoding.UTF8.GetByteCount(messageBody) >= SQS_MAX_BYTES)
                {
                    // Too big to send via SQS, store in S3 and send a pointer
                    LOG.Info("Message too big, fallback to s3");
                    messageBody = S3Utils.Instance.PutToS3(null, string.Format("sqs/{0}.json", Guid.NewGuid()), messageBody);
                    LOG.Info("Message body sent to S3");
                }

                // Each entry gets a fresh GUID as its batch id, which is how a failed entry is
                // found again below.
                var msgRequestEntry = new SendMessageBatchRequestEntry(Guid.NewGuid().ToString(), messageBody);
                var statusMsgAttribute = new MessageAttributeValue();
                statusMsgAttribute.DataType = "String";
                statusMsgAttribute.StringValue = SyncStatus.IN_PROGRESS.ToString();
                msgRequestEntry.MessageAttributes.Add("status", statusMsgAttribute);
                messages.Add(msgRequestEntry);
            }
            try
            {
                // Entries that fail individually are reported in the response without throwing,
                // so each of them is sent again on its own. A thrown exception leads to the fallback.
                foreach (var failed in sqsClient.SendMessageBatch(queueUrl, messages).Failed)
                {
                    // The stored body may already be an S3 URI, so the resend does not upload
                    // again.
                    SendResponse(queueUrl, messages.Find(m => m.Id == failed.Id).MessageBody, new Dictionary<string, string>() { { "status", SyncStatus.IN_PROGRESS.ToString() } });
                }
            }
            catch (Exception e)
            {
                // A batch rejected as a whole, for example one with more than ten entries, ends
                // here. Every entity is then serialized again and sent on its own, passing through
                // the size check again.
                LOG.Warn(String.Format("{0} : Retrying with individual send", e.ToString()));
                foreach (object entity in entities)
                {
                    SendEntity(queueUrl, entity);
                }
            }
        }

        public void SendEntity(string queueUrl, object entity)
        {
            string messageBody = JSonConverter.ConvertObjectToJSonMinimized(entity);
            SendResponse(queueUrl, messageBody, new Dictionary<string, string>() { { "status", SyncStatus.IN_PROGRESS.ToString() } });
        }

        private void SendErrorToProgression(long jobStatusId, BaseResponse baseResponse)
        {
            string jsonMessage = JSonConverter.ConvertObjectToJSon(baseResponse);
            // Posts the full response JSON to /JobStatus/{id}; for id 42 the path is
            // /JobStatus/42.
            HttpUtils.SendToProgression(_config, "POST", "/JobStatus/" + jobStatusId, _clientVersion, _agentVersion, jsonMessage);
        }

        public static bool IsQueueMarkedForDeletion(string queueUrl)
        {
            var sqsClient = AwsClientManager.get().getAmazonSQS();

            var tagsResponse = sqsClient.ListQueueTags(new ListQueueTagsRequest { QueueUrl = queueUrl });
            // True only when the queue carries a MARKED_FOR_DELETION tag, whatever the tag's
            // value. A null response counts as false.
            return tagsResponse?.Tags.ContainsKey("MARKED_FOR_DELETION") ?? false;
        }
    }
}
