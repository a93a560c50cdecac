using System;
using System.IO;
using Utilities;
using Utilities.Http;
using Utilities.Jobs.State;
using Utilities.Responses;
using Utilities.SQS;
using Utilities.SQS.Requests;

namespace Example
{
    /// <summary>
    /// The library in use: Example.exe CONFIG.xml REQUEST.json (see the README).
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // 1. The backoffice settings, checked against the server.
            var config = XmlUtils.LoadFromXMLString<PLConfig>(File.ReadAllText(args[0]));
            config.Url = Environment.GetEnvironmentVariable("BACKOFFICE_URL") ?? config.Url;
            try
            {
                HttpUtils.TestProgressionConfig(config, "sync");
                Console.WriteLine("Passkey: " + config.PassKey);
            }
            catch (Exception e)
            {
                Console.WriteLine("Configuration refused: " + e.Message);
                return;
            }

            // 2. A sync request, to be answered on a response queue.
            var request = JSonConverter.ConvertJSonToObject<SyncRequest>(File.ReadAllText(args[1]));
            request.ResponseQueueUrl = AwsClientManager.get().getAmazonSQS().CreateQueue("example-responses").QueueUrl;

            // 3. The job's run, kept in JobStates.json in the current folder.
            var jobs = new JobStateService(new JobStateDAO(Directory.GetCurrentDirectory()));
            jobs.MarkBegin(request.EntityName);
            SQSSender.Instance.Initialize(config, "1.0", "1.0");
            SQSSender.Instance.SendResponse(request.ResponseQueueUrl, new SuccessResponse(), request.JobStatusId);
            SQSSender.Instance.SendCompleted(request.ResponseQueueUrl, 1);
            jobs.MarkEnd(request.EntityName);
            Console.WriteLine(JSonConverter.ConvertObjectToJSon(jobs.DAO.Get(request.EntityName)));
        }
    }
}
