/*
 * Exercises the controller's Execute commands against the test bucket: UPLOAD of a local file and
 * folder, DOWNLOAD of an object, a bucket folder and the whole bucket, and the errors for bad
 * input. Each test connects through S3Fixture and gets its own bucket folder and temporary local
 * folder. It reads results back through controller.root or the local file system. Parameters go in
 * as an object array of source, destination and an overwrite flag.
 */
using System;
using System.IO;
using CaoProv.Amazon.AWSS3.Configuration;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class ExecuteTests
    {
        [Fact]
        public void Upload_FileAndFolder()
        {
            var controller = S3Fixture.Connect();
            string bucketFolder = S3Fixture.BucketFolder();
            string local = S3Fixture.LocalFolder();
            string file = Path.Combine(local, "a.txt");
            File.WriteAllText(file, "first");
            Directory.CreateDirectory(Path.Combine(local, "sub"));
            File.WriteAllText(Path.Combine(local, "sub", "b.bin"), "b");

            // Command names match without regard to case, since UPLOAD here and upload below both
            // run.
            controller.Execute("UPLOAD", new object[] { file, bucketFolder, true });
            File.WriteAllText(file, "second");
            // The third element is the overwrite flag: with false the existing a.txt is kept, so
            // the object still reads first though the local file now says second.
            controller.Execute("upload", new object[] { file, bucketFolder, false });
            Assert.Equal("first", controller.root.GetS3Object(bucketFolder + "a.txt").GetString());

            // The flag is also accepted as the string "true". A local folder lands under the
            // bucket folder with its own name, so a folder named s3test-<guid> gives keys
            // bucketFolder + s3test-<guid>/a.txt and .../sub/b.bin.
            controller.Execute("UPLOAD", new object[] { local, bucketFolder, "true" });
            string uploaded = bucketFolder + Path.GetFileName(local) + "/";
            Assert.Equal("second", controller.root.GetS3Object(uploaded + "a.txt").GetString());
            Assert.Equal("b", controller.root.GetS3Object(uploaded + "sub/b.bin").GetString());
        }

        [Fact]
        public void Download_ObjectAndFolder()
        {
            var controller = S3Fixture.Connect();
            string bucketFolder = S3Fixture.BucketFolder();
            string source = S3Fixture.LocalFolder();
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
            controller.Execute("UPLOAD", new object[] { source, bucketFolder, true });
            string uploaded = bucketFolder + Path.GetFileName(source) + "/";
            string local = S3Fixture.LocalFolder();

            // When the destination is an existing local folder, the object keeps its own name,
            // b.txt.
            controller.Execute("DOWNLOAD", new object[] { uploaded + "sub/b.txt", local, true });
            Assert.Equal("b", File.ReadAllText(Path.Combine(local, "b.txt")));
            // A destination that is a file path is written under that name instead.
            controller.Execute("download", new object[] { uploaded + "sub/b.txt", Path.Combine(local, "renamed.txt"), true });
            Assert.Equal("b", File.ReadAllText(Path.Combine(local, "renamed.txt")));
            // A destination whose file name is a reserved device name such as NUL is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => controller.Execute("DOWNLOAD", new object[] { uploaded + "sub/b.txt", Path.Combine(local, "NUL.txt"), true }));

            // Downloading a bucket folder rebuilds its key path under the local folder, the bucket
            // folder's own name included, hence the Trim('/') when the expected path is built.
            controller.Execute("DOWNLOAD", new object[] { bucketFolder, local, true });
            Assert.Equal("b", File.ReadAllText(Path.Combine(local, bucketFolder.Trim('/'), Path.GetFileName(source), "sub", "b.txt")));

            string all = S3Fixture.LocalFolder();
            // Source "/" downloads the whole bucket; only this test's branch is checked, as the
            // bucket is shared with the other tests.
            controller.Execute("DOWNLOAD", new object[] { "/", all, true });
            Assert.Equal("b", File.ReadAllText(Path.Combine(all, bucketFolder.Trim('/'), Path.GetFileName(source), "sub", "b.txt")));
        }

        [Fact]
        public void Execute_RefusesMissingPathWrongParametersAndUnknownCommand()
        {
            var controller = S3Fixture.Connect();

            // A missing source object ends in IOException carrying the NotFoundFileOrDirectory
            // text.
            var missing = Assert.Throws<IOException>(() => controller.Execute("DOWNLOAD", new object[] { "/no-such-object", S3Fixture.LocalFolder(), true }));
            Assert.Equal(ExceptionMessage.NotFoundFileOrDirectory, missing.Message);
            // Two parameters instead of three fail with the WrongNumberOfArgument message.
            var count = Assert.Throws<ArgumentException>(() => controller.Execute("UPLOAD", new object[] { "a", "/" }));
            Assert.Equal(ExceptionMessage.WrongNumberOfArgument, count.Message);
            // A single string rather than an object array is refused as well.
            Assert.Throws<ArgumentException>(() => controller.Execute("DOWNLOAD", "/"));
            // An unknown command gives NotSupportedException whose message is
            // NotFoundExecuteCommand formatted with the command name.
            var unknown = Assert.Throws<NotSupportedException>(() => controller.Execute("LIST", new object[] { "/", "/", true }));
            Assert.Equal(string.Format(ExceptionMessage.NotFoundExecuteCommand, "LIST"), unknown.Message);
        }
    }
}
