using System;
using System.IO;
using CaoProv.Amazon.AWSS3;
using Xunit;

// The tests share one bucket and the provider's static client cache, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaoProv.Amazon.AWSS3.Tests
{
    /// <summary>
    /// Reaches the S3 stand-in that the test command starts (S3_PORT, S3_BUCKET), and gives each
    /// test its own bucket folder and local folder.
    /// </summary>
    public static class S3Fixture
    {
        public static readonly string Port = Environment.GetEnvironmentVariable("S3_PORT") ?? "4568";
        public static readonly string Bucket = Environment.GetEnvironmentVariable("S3_BUCKET") ?? "test-bucket";

        public static string Options(string bucket = null)
        {
            return string.Format("Bucket={0},Endpoint=http://127.0.0.1:{1},Protocol=0,AccessKeyID=S3RVER,SecretAccessKey=S3RVER", bucket ?? Bucket, Port);
        }

        public static CaoManagedProvController Connect(string option = null)
        {
            var controller = new CaoManagedProvController();
            controller.Initialize("S3", option ?? Options(), null);
            return controller;
        }

        /// <summary>
        /// A new empty local folder.
        /// </summary>
        public static string LocalFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "s3test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A bucket folder name of its own, such as "/t1a2b3c/".
        /// </summary>
        public static string BucketFolder()
        {
            return "/t" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/";
        }
    }
}
