/*
 * Hands out one shared SQS client and one shared S3 client, each created on first request with
 * fixed credentials and the Canada Central region. Both clients live in static fields, so every
 * caller of get() reuses the same pair for the life of the process.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.SQS;

namespace Utilities.SQS
{
    public class AwsClientManager
    {
        private static AwsClientManager singleton;
        private static AmazonSQSClient sqsClient = null;
        private static AmazonS3Client s3Client = null;

        private static BasicAWSCredentials awsCredentials = new BasicAWSCredentials("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");
        private static RegionEndpoint region = RegionEndpoint.CACentral1;

        private AwsClientManager()
        {
        }

        public static AwsClientManager get()
        {
            if (singleton == null)
            {
                singleton = new AwsClientManager();
            }

            return singleton;
        }

        public AmazonSQSClient getAmazonSQS()
        {
            if (sqsClient == null)
            {
                sqsClient = new AmazonSQSClient(awsCredentials, region);
            }

            return sqsClient;
        }

        public AmazonS3Client getAmazonS3()
        {
            if (s3Client == null)
            {
                s3Client = new AmazonS3Client(awsCredentials, region);
            }

            return s3Client;
        }

        public void shutDown()
        {
        }
    }
}
