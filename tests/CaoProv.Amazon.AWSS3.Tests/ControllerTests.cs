using System;
using System.IO;
using CaoProv.Amazon.AWSS3.Configuration;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void Connect_ReachesBucketRoot()
        {
            var controller = S3Fixture.Connect();

            Assert.Equal("/", controller.root.FullName);
            Assert.True(controller.root.Exists);
        }

        [Fact]
        public void Connect_RefusesWrongOptions()
        {
            // This relies on Options() holding "Bucket=<name>," with a trailing comma, so Bucket
            // must not be the last option.
            var missingBucket = Assert.Throws<ArgumentException>(() => S3Fixture.Connect(S3Fixture.Options().Replace("Bucket=" + S3Fixture.Bucket + ",", "")));
            Assert.Equal(string.Format(ExceptionMessage.ArgumentNull, "Bucket"), missingBucket.Message);

            // This relies on Options() holding "Protocol=0". The value 2 is out of range.
            var protocol = Assert.Throws<ArgumentException>(() => S3Fixture.Connect(S3Fixture.Options().Replace("Protocol=0", "Protocol=2")));
            Assert.Equal(ExceptionMessage.OutOfRange, protocol.Message);

            var region = Assert.Throws<ArgumentException>(() => S3Fixture.Connect(S3Fixture.Options() + ",RegionEndpoint=nowhere-1"));
            Assert.Equal(ExceptionMessage.WrongArgument, region.Message);

            // A bucket that does not exist gives DirectoryNotFoundException, not
            // ArgumentException.
            Assert.Throws<DirectoryNotFoundException>(() => S3Fixture.Connect(S3Fixture.Options("no-such-bucket")));
        }
    }
}
