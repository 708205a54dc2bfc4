/*
 * Covers the controller's variables: the two read-only system variables @AWSSDK_VERSION and
 * @SECURITY_PROTOCOLTYPE, the errors for names and operations not offered, and user variables
 * whose written value is a local path to upload. Path and Overwrite in the AddVariable options set
 * the bucket folder and whether an existing object is replaced.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class VariableTests
    {
        [Fact]
        public void SystemVariables_AreListedAndRead()
        {
            var controller = S3Fixture.Connect();

            // Only the two system variables are listed, in this order.
            Assert.Equal(new[] { "@AWSSDK_VERSION", "@SECURITY_PROTOCOLTYPE" }, (string[])controller.get_VariableNames(""));
            // Names match without regard to case; the value is the version of the assembly holding
            // AmazonS3Client.
            Assert.Equal(typeof(global::Amazon.S3.AmazonS3Client).Assembly.GetName().Version.ToString(), controller.AddVariable("@awssdk_version", "").Value);
            // The value is the string form of ServicePointManager.SecurityProtocol.
            Assert.Equal(ServicePointManager.SecurityProtocol.ToString(), controller.AddVariable("@Security_ProtocolType", "").Value);
        }

        [Fact]
        public void SystemAndUserVariables_RefuseWhatTheyDoNotOffer()
        {
            var controller = S3Fixture.Connect();

            // An '@' name that is not a known system variable is refused.
            Assert.Throws<NotImplementedException>(() => controller.AddVariable("@UNKNOWN", ""));
            var system = controller.AddVariable("@AWSSDK_VERSION", "");
            // System variables cannot be written.
            Assert.Throws<NotImplementedException>(() => system.Value = "1");
            var user = controller.AddVariable("anything", "");
            // A user variable can be added but not read.
            Assert.Throws<NotImplementedException>(() => user.Value);
            // Overwrite is checked when the variable is added and must be a boolean.
            Assert.Throws<ArgumentException>(() => controller.AddVariable("anything", "Overwrite=yes"));
        }

        [Fact]
        public void UserVariable_UploadsTheWrittenLocalPath()
        {
            var controller = S3Fixture.Connect();
            string bucketFolder = S3Fixture.BucketFolder();
            string local = S3Fixture.LocalFolder();
            string file = Path.Combine(local, "a.txt");
            File.WriteAllText(file, "first");

            controller.AddVariable("upload", "Path=" + bucketFolder + ",Overwrite=true").Value = file;
            Assert.Equal("first", controller.root.GetS3Object(bucketFolder + "a.txt").GetString());

            File.WriteAllText(file, "second");
            // Without Overwrite the existing a.txt keeps first.
            controller.AddVariable("upload", "Path=" + bucketFolder).Value = file;
            Assert.Equal("first", controller.root.GetS3Object(bucketFolder + "a.txt").GetString());
            controller.AddVariable("upload", "Path=" + bucketFolder + ",Overwrite=true").Value = file;
            Assert.Equal("second", controller.root.GetS3Object(bucketFolder + "a.txt").GetString());

            Directory.CreateDirectory(Path.Combine(local, "sub"));
            File.WriteAllText(Path.Combine(local, "sub", "b.txt"), "b");
            // A folder path uploads the folder under its own name, nested files included.
            controller.AddVariable("upload", "Path=" + bucketFolder).Value = local;
            Assert.Equal("b", controller.root.GetS3Object(bucketFolder + Path.GetFileName(local) + "/sub/b.txt").GetString());
        }
    }
}
