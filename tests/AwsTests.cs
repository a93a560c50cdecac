using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.SQS.Model;
using Utilities.Http;
using Utilities.Responses;
using Utilities.SQS;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>
    /// Runs against moto's server, which stubs/run starts and names in AWS_ENDPOINT_URL, and the
    /// backoffice stand-in.
    /// </summary>
    public class AwsTests
    {
        private static readonly string Bucket = "utilities-tests";

        static AwsTests()
        {
            AwsClientManager.get().getAmazonS3().PutBucket(Bucket);
            S3Utils.Instance.Initialize(Bucket);
            SQSSender.Instance.Initialize(BackofficeTests.Config(), "2.0", "1.0");
        }

        private static string NewQueue(Dictionary<string, string> tags = null)
        {
            // The name is "q" plus a GUID in its 32-hex-digit "N" form, so no fact reads another's
            // messages; tags default to none.
            return AwsClientManager.get().getAmazonSQS().CreateQueue(new CreateQueueRequest { QueueName = "q" + Guid.NewGuid().ToString("N"), Tags = tags ?? new Dictionary<string, string>() }).QueueUrl;
        }

        private static List<Message> Receive(string queueUrl, int count)
        {
            var messages = new List<Message>();
            // Makes up to ten receive calls of at most ten messages each and stops once count have
            // arrived, so it can return fewer, which the asserts catch. "All" brings back the
            // status and total attributes.
            for (var i = 0; i < 10 && messages.Count < count; i++)
                messages.AddRange(AwsClientManager.get().getAmazonSQS().ReceiveMessage(new ReceiveMessageRequest { QueueUrl = queueUrl, MaxNumberOfMessages = 10, MessageAttributeNames = new List<string> { "All" } }).Messages);
            return messages;
        }

        [Fact]
        public void AnswersOnAQueue()
        {
            var queueUrl = NewQueue();

            SQSSender.Instance.SendResponse(queueUrl, new SuccessResponse(), 10);
            SQSSender.Instance.SendCompleted(queueUrl, 1);

            var messages = Receive(queueUrl, 2);
            Assert.Equal(2, messages.Count);
            Assert.Equal(200, JSonConverter.ConvertJSonToObject<BaseResponse>(messages[0].Body).StatusCode);
            Assert.Equal("IN_PROGRESS", messages[0].MessageAttributes["status"].StringValue);
            Assert.Equal("DONE", messages[1].Body);
            Assert.Equal("COMPLETED", messages[1].MessageAttributes["status"].StringValue);
            Assert.Equal("Number", messages[1].MessageAttributes["total"].DataType);
        }

        [Fact]
        public void AnErrorResponseIsPostedToTheBackofficeAndSentAsError()
        {
            var queueUrl = NewQueue();

            SQSSender.Instance.SendResponse(queueUrl, new BaseResponse(new InvalidOperationException("boom")), 11);

            Assert.Equal("ERROR", Receive(queueUrl, 1).Single().MessageAttributes["status"].StringValue);
            var posted = HttpUtils.SendToProgression(BackofficeTests.Config(), "GET", "/JobStatus/11", null, null, null);
            Assert.Contains("boom", JSonConverter.ConvertJSonToObject<BaseResponse>(posted).Exception);
        }

        [Fact]
        public void ABigBodyGoesToS3()
        {
            var queueUrl = NewQueue();
            var body = new string('x', 256 * 1024);

            SQSSender.Instance.SendResponse(queueUrl, body, null);

            var uri = Receive(queueUrl, 1).Single().Body;
            Assert.StartsWith("s3://" + Bucket + "/sqs/", uri);
            Assert.Equal(body, S3Utils.Instance.ReadFromS3(uri));
        }

        [Fact]
        public void SendsEveryEntityOfABatchTooLongForSqs()
        {
            var queueUrl = NewQueue();

            // Twelve entities, more than the ten entries one SQS batch call takes, so all twelve
            // arriving shows the list was split.
            SQSSender.Instance.SendEntities(queueUrl, Enumerable.Range(0, 12).Select(i => (object)new { Id = i }).ToList());

            var messages = Receive(queueUrl, 12);
            // Sorted by Id, as a standard queue need not keep order.
            Assert.Equal(Enumerable.Range(0, 12), messages.Select(m => (int)JSonConverter.ConvertJSonToObject<dynamic>(m.Body).Id).OrderBy(i => i));
            Assert.All(messages, m => Assert.Equal("IN_PROGRESS", m.MessageAttributes["status"].StringValue));
        }

        [Fact]
        public void ResendsTheEntitiesThatABatchReportsAsFailed()
        {
            var queueUrl = NewQueue();
            var sqs = AwsClientManager.get().getAmazonSQS();
            // SQS reports the first entry as failed, though moto took it, so "a" arrives twice.
            ResponseEventHandler failFirst = (sender, e) =>
            {
                // AfterResponseEvent fires for every call on the client, so only batch responses
                // are changed.
                if (((WebServiceResponseEventArgs)e).Response is SendMessageBatchResponse batch)
                {
                    batch.Failed.Add(new BatchResultErrorEntry { Id = batch.Successful[0].Id, Code = "InternalError" });
                    batch.Successful.RemoveAt(0);
                }
            };
            sqs.AfterResponseEvent += failFirst;
            try { SQSSender.Instance.SendEntities(queueUrl, new List<object> { "a", "b", "c" }); }
            finally { sqs.AfterResponseEvent -= failFirst; }

            // Entities are sent as JSON, so the string a arrives as "\"a\"".
            Assert.Equal(new[] { "\"a\"", "\"a\"", "\"b\"", "\"c\"" }, Receive(queueUrl, 4).Select(m => m.Body).OrderBy(b => b));
        }

        [Fact]
        public void SeesAQueueMarkedForDeletion()
        {
            // Only the tag's key is set, with an empty value.
            Assert.True(SQSSender.IsQueueMarkedForDeletion(NewQueue(new Dictionary<string, string> { { "MARKED_FOR_DELETION", "" } })));
            Assert.False(SQSSender.IsQueueMarkedForDeletion(NewQueue()));
        }

        [Fact]
        public void PurgeEmptiesAQueue()
        {
            var queueUrl = NewQueue();
            SQSSender.Instance.SendEntity(queueUrl, "entity");

            // Receive then makes ten empty calls, so an empty result means the message is gone.
            SQSUtils.PurgeQueue(queueUrl);

            Assert.Empty(Receive(queueUrl, 1));
        }

        [Fact]
        public void PutsReadsAndDeletesTextInS3()
        {
            // A non-ASCII key and text must survive UTF-8 both ways.
            var uri = S3Utils.Instance.PutToS3(Bucket, "texts/été.txt", "Été à Québec");

            Assert.Equal("s3://" + Bucket + "/texts/été.txt", uri);
            Assert.Equal("Été à Québec", S3Utils.Instance.ReadFromS3(uri));
            S3Utils.Instance.DeleteInS3(uri);
            Assert.Throws<AmazonS3Exception>(() => S3Utils.Instance.ReadFromS3(uri));
        }
    }
}
