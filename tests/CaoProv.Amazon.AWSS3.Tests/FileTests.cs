/*
 * Drives the file objects that the controller and its folders hand out for bucket keys. It covers
 * opening and creating them, the Attribute, Size, Type, Path and Value properties, listing, copy,
 * move and delete. Every test works inside its own bucket folder, made by the constructor, and
 * checks keys through controller.root.GetS3Object. In the option string, FileName names the key,
 * Path gives a rooted base folder, @Create=1 creates a file and @Create=2 a folder.
 */
using System;
using System.IO;
using ORiN2.ManagedCaoProvBase;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class FileTests
    {
        /// <summary>
        /// xUnit builds a new FileTests for each test, so every test gets its own connection and
        /// bucket folder in these fields.
        /// </summary>
        private readonly CaoManagedProvController controller = S3Fixture.Connect();
        private readonly string top = S3Fixture.BucketFolder();
        private readonly CaoManagedProvFileBase folder;

        public FileTests()
        {
            // top is passed without its leading '/' and no Path is given, yet the folder's Path
            // still comes out equal to top, as the first test checks.
            folder = controller.AddFile("folder", "FileName=" + top.TrimStart('/') + ",@Create=2");
        }

        private CaoManagedProvFileBase Open(string name)
        {
            // Opens an existing key named relative to the test's bucket folder; without @Create a
            // missing key throws IOException.
            return controller.AddFile(name, "FileName=" + name + ",Path=" + top);
        }

        private CaoManagedProvFileBase CreateText(CaoManagedProvFileBase parent, string name, string text)
        {
            // The file is created under parent, and the Value assignment then writes the text into
            // it.
            var file = parent.AddFile(name, "FileName=" + name + ",@Create=1");
            file.Value = text;
            return file;
        }

        [Fact]
        public void OpenAndCreate_OnControllerAndUnderFolder()
        {
            // Folder paths keep their trailing '/'.
            Assert.Equal(top, folder.Path);
            controller.AddFile("a.txt", "FileName=a.txt,Path=" + top + ",@Create=1");
            Assert.Equal(top + "a.txt", Open("a.txt").Path);
            // A folder added under another folder is named with a trailing '/' and resolves
            // against the parent's path.
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            Assert.Equal(top + "sub/", sub.Path);
            // @Create=0 opens the folder that already exists.
            Assert.Equal(top + "sub/", controller.AddFile("sub", "FileName=sub/,Path=" + top + ",@Create=0").Path);
            Assert.Equal(top + "sub/b.bin", sub.AddFile("b", "FileName=b.bin,@Create=1").Path);
            // Without @Create the same name opens the object that now exists.
            Assert.Equal(top + "sub/b.bin", sub.AddFile("b", "FileName=b.bin").Path);
            // FileName=/ opens the bucket root.
            Assert.Equal("/", controller.AddFile("root", "FileName=/").Path);
        }

        [Fact]
        public void Open_RefusesBadNamesAndPaths()
        {
            CreateText(folder, "a.txt", "a");

            // FileName is required.
            Assert.Throws<ArgumentException>(() => controller.AddFile("x", "Path=" + top));
            // Backslashes are refused in key names.
            Assert.Throws<IOException>(() => controller.AddFile("x", "FileName=a\\b.txt,Path=" + top));
            // Path must be rooted.
            Assert.Throws<IOException>(() => controller.AddFile("x", "FileName=a.txt,Path=" + top.TrimStart('/')));
            // A Path folder that does not exist gives DirectoryNotFoundException, unlike the other
            // cases here, which give IOException.
            Assert.Throws<DirectoryNotFoundException>(() => controller.AddFile("x", "FileName=a.txt,Path=" + top + "missing/"));
            // A Path naming a file rather than a folder is refused.
            Assert.Throws<IOException>(() => controller.AddFile("x", "FileName=a.txt,Path=" + top + "a.txt"));
            Assert.Throws<IOException>(() => Open("missing.txt"));
            Assert.Throws<IOException>(() => folder.AddFile("x", "FileName=missing.txt"));
            // Creating a file does not create a missing sub folder on the way.
            Assert.Throws<IOException>(() => folder.AddFile("x", "FileName=sub/a.txt,@Create=1"));
        }

        [Fact]
        public void Properties_OfFileAndFolder()
        {
            var file = CreateText(folder, "a.txt", "hello");
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            CreateText(sub, "b.csv", "abc");

            // Attribute reports FileAttributes values: Normal for a file, Directory for a folder.
            Assert.Equal((int)FileAttributes.Normal, file.Attribute);
            Assert.Equal((int)FileAttributes.Directory, folder.Attribute);
            Assert.Equal(5, file.Size);
            // Folder Size adds up the files beneath it, nested ones included: 5 bytes of hello
            // plus 3 of abc in sub gives 8.
            Assert.Equal(8, folder.Size);
            Assert.Equal(".txt", file.Type);
            // Type is the file extension and is not offered for folders.
            Assert.Throws<NotSupportedException>(() => folder.Type);
            // The last-modified time is only checked to lie within five minutes either side of the
            // local clock.
            Assert.InRange((DateTime)file.DateLastModified, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            Assert.Equal(top + "a.txt", file.Path);
        }

        [Fact]
        public void Value_TextForTxtAndBytesOtherwise()
        {
            // A .txt key reads back as a string.
            Assert.Equal("hello", CreateText(folder, "a.txt", "hello").Value);
            var data = folder.AddFile("b.bin", "FileName=b.bin,@Create=1");
            data.Value = new byte[] { 0, 1, 255 };
            // Other extensions read back as a byte array with the three bytes unchanged.
            Assert.Equal(new byte[] { 0, 1, 255 }, Open("b.bin").Value);
            // A folder has no Value.
            Assert.Throws<NotSupportedException>(() => folder.Value);
        }

        [Fact]
        public void FileNames_ListsFilteredOrWholeTree()
        {
            CreateText(folder, "a.txt", "a");
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            CreateText(sub, "b.csv", "b");

            // Without options only direct children are listed, folders with a trailing '/'.
            Assert.Equal(new[] { "a.txt", "sub/" }, (string[])folder.get_FileNames(""));
            // Filter takes a wildcard pattern on names.
            Assert.Equal(new[] { "a.txt" }, (string[])folder.get_FileNames("Filter=*.txt"));
            // AllDirectorys walks the whole tree; nested entries appear by bare name after their
            // folder, b.csv rather than sub/b.csv.
            Assert.Equal(new[] { "a.txt", "sub/", "b.csv" }, (string[])folder.get_FileNames("AllDirectorys=*"));
            // A filter containing '/' matches nothing.
            Assert.Empty((string[])folder.get_FileNames("Filter=/a.txt"));
        }

        [Fact]
        public void Copy_FileAndFolder()
        {
            var file = CreateText(folder, "a.txt", "first");
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            CreateText(sub, "b.txt", "b");
            folder.AddFile("dest", "FileName=dest/,@Create=2");

            // An absolute target ending in '/' is a folder, so the file keeps its name inside it.
            file.Copy(top + "sub/", "");
            Assert.Equal("first", controller.root.GetS3Object(top + "sub/a.txt").GetString());
            // A relative target resolves against the file's own folder, giving top + c.txt.
            file.Copy("c.txt", "");
            file.Value = "second";
            // Without Overwrite the existing c.txt is kept, so it still reads first.
            file.Copy("c.txt", "");
            Assert.Equal("first", Open("c.txt").Value);
            file.Copy("c.txt", "Overwrite=true");
            Assert.Equal("second", Open("c.txt").Value);
            // Copying a file onto itself fails even with Overwrite.
            Assert.Throws<IOException>(() => file.Copy("a.txt", "Overwrite=true"));
            // Overwrite must be a boolean value.
            Assert.Throws<ArgumentException>(() => file.Copy("c.txt", "Overwrite=yes"));

            // For a folder, a relative target resolves against the folder's parent, and the
            // trailing '/' puts sub inside dest as dest/sub/.
            sub.Copy("dest/", "");
            Assert.Equal("b", controller.root.GetS3Object(top + "dest/sub/b.txt").GetString());
            // An existing target without a trailing '/' receives sub's contents directly, giving
            // dest/b.txt.
            sub.Copy(top + "dest", "");
            Assert.Equal("b", controller.root.GetS3Object(top + "dest/b.txt").GetString());
            // A new relative name copies the contents into a folder of that name.
            sub.Copy("renamed", "");
            Assert.Equal("b", controller.root.GetS3Object(top + "renamed/b.txt").GetString());
            // Copying a folder onto itself fails.
            Assert.Throws<IOException>(() => sub.Copy(top + "sub", ""));
            // The copy into sub/ made at the start still reads first after the folder copies.
            Assert.Equal("first", sub.AddFile("a", "FileName=a.txt").Value);
        }

        [Fact]
        public void Move_FileAndFolder()
        {
            var file = CreateText(folder, "a.txt", "a");
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            sub.AddFile("inner", "FileName=inner/,@Create=2");
            folder.AddFile("dest", "FileName=dest/,@Create=2");

            // Moving a file to another name and folder removes the source key.
            file.Move(top + "sub/b.txt", "");
            Assert.Null(controller.root.GetS3Object(top + "a.txt"));
            Assert.Equal("a", controller.root.GetS3Object(top + "sub/b.txt").GetString());

            var sourceFolder = controller.AddFile("sub", "FileName=sub/,Path=" + top);
            // A folder cannot move into its own subfolder.
            Assert.Throws<IOException>(() => sourceFolder.Move(top + "sub/inner/", ""));
            // With a trailing '/' the folder moves inside dest, its empty inner folder included,
            // and the old key is gone.
            sourceFolder.Move("dest/", "");
            Assert.Null(controller.root.GetS3Object(top + "sub/"));
            Assert.Equal("a", controller.root.GetS3Object(top + "dest/sub/b.txt").GetString());
            Assert.NotNull(controller.root.GetS3Object(top + "dest/sub/inner/"));
            // Without a trailing '/' the target names the moved folder itself, so dest/sub/
            // becomes moved/.
            controller.AddFile("moved", "FileName=dest/sub/,Path=" + top).Move(top + "moved", "");
            Assert.Null(controller.root.GetS3Object(top + "dest/sub/"));
            Assert.Equal("a", controller.root.GetS3Object(top + "moved/b.txt").GetString());
        }

        [Fact]
        public void Delete_FileAndFolderButNotRoot()
        {
            var file = CreateText(folder, "a.txt", "a");
            var sub = folder.AddFile("sub", "FileName=sub/,@Create=2");
            CreateText(sub, "b.txt", "b");

            file.Delete("");
            Assert.Null(controller.root.GetS3Object(top + "a.txt"));
            // The deleted file's object stays in hand, but reading it throws IOException.
            Assert.Throws<IOException>(() => file.Value);
            // Deleting a folder also removes the keys inside it.
            sub.Delete("");
            Assert.Null(controller.root.GetS3Object(top + "sub/b.txt"));
            // The bucket root cannot be deleted.
            Assert.Throws<NotSupportedException>(() => controller.AddFile("root", "FileName=/").Delete(""));
        }
    }
}
