/*
 * Fills SQS message attributes from a string dictionary and purges queues through the shared SQS
 * client.
 */
using System.Collections.Generic;
using Amazon.SQS.Model;

namespace Utilities.SQS
{
    public class SQSUtils
    {
        public static void CopyExtraAttributes(Dictionary<string, MessageAttributeValue> messageAttributes, Dictionary<string, string> extraAttributes)
        {
            // A null dictionary adds nothing, and entries with a null value are skipped.
            if (extraAttributes != null)
            {
                foreach (string key in extraAttributes.Keys)
                {
                    var attribute = new MessageAttributeValue();
                    string value = extraAttributes[key];
                    if (value != null)
                    {
                        // Values made only of numeric characters, such as "42", become Number
                        // attributes. Anything else, such as "IN_PROGRESS" or "-5", stays String.
                        if (StringUtils.IsNumeric(value))
                        {
                            attribute.DataType = "Number";
                        }
                        else
                        {
                            attribute.DataType = "String";
                        }
                        attribute.StringValue = value;
                        // Add throws if the target already holds the same key.
                        messageAttributes.Add(key, attribute);
                    }
                }
            }
        }

        public static void PurgeQueue(string queueUrl)
        {
            PurgeQueueRequest request = new PurgeQueueRequest();

            request.QueueUrl = queueUrl;
            AwsClientManager.get().getAmazonSQS().PurgeQueue(request);
        }
    }
}
