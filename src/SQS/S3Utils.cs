using System;
using System.IO;
using System.Text;
using Amazon.S3.Transfer;

namespace Utilities.SQS
{
    public class S3Utils
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(S3Utils));
        private static S3Utils _instance = null;

        private static string _defaultBucketName;

        public static S3Utils Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new S3Utils();
                }

                return _instance;
            }
        }

        public void Initialize(string defaultBucketName)
        {
            _defaultBucketName = defaultBucketName;
        }

        public void DeleteInS3(string s3Uri)
        {
            S3ObjectInfo objectInfo = S3ObjectInfo.FromS3Uri(s3Uri);
            AwsClientManager.get().getAmazonS3().DeleteObject(objectInfo.BucketName, objectInfo.ObjectKey);
        }

        public string PutToS3(string bucketName, string objectKey, string data)
        {
            bucketName = bucketName ?? _defaultBucketName;
            var transferUtility = new TransferUtility(AwsClientManager.get().getAmazonS3());

            string s3Uri = string.Format("s3://{0}/{1}", bucketName, objectKey);
            transferUtility.Upload(new MemoryStream(Encoding.UTF8.GetBytes(data)), bucketName, objectKey);
            return s3Uri;
        }

        public string ReadFromS3(string s3Uri)
        {
            var transferUtility = new TransferUtility(AwsClientManager.get().getAmazonS3());

            S3ObjectInfo objectInfo = S3ObjectInfo.FromS3Uri(s3Uri);
            using (var stream = transferUtility.OpenStream(objectInfo.BucketName, objectInfo.ObjectKey))
            {
                // StreamReader decodes as UTF-8 by default, matching how PutToS3 encodes the text.
                return new StreamReader(stream).ReadToEnd();
            }
        }

        private class S3ObjectInfo
        {
            public string BucketName { get; set;}
            public string ObjectKey { get; set; }

            public static S3ObjectInfo FromS3Uri(string s3Uri)
            {
                Uri uri = new Uri(s3Uri);

                // AbsolutePath stays percent-encoded, so it is unescaped to give back a key with a
                // space or an accent as PutToS3 wrote it.
                string objectKey = Uri.UnescapeDataString(uri.AbsolutePath);
                // The path keeps its leading slash, so "/sqs/x.json" becomes the key "sqs/x.json";
                // the host is taken as the bucket.
                if (objectKey.StartsWith("/"))
                {
                    objectKey = objectKey.Substring(1);
                }
                var objectInfo = new S3ObjectInfo();
                objectInfo.BucketName = uri.Host;
                objectInfo.ObjectKey = objectKey;

                return objectInfo;
            }
        }

    }
}
