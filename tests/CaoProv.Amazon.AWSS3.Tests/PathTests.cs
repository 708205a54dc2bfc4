/*
 * Pins down the string rules of the '/'-based UnixPath helpers and the '\'-based WindowsPath
 * helpers as plain input and output pairs, with no connection needed.
 */
using System.IO;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class PathTests
    {
        [Fact]
        public void UnixPath_BucketPathRules()
        {
            Assert.True(UnixPath.IsFolderString("/a/"));
            Assert.False(UnixPath.IsPathRooted("a/"));
            Assert.Equal("/a/", UnixPath.AddEndSeparator("/a"));
            Assert.Equal("/a", UnixPath.DelEndSeparator("/a/"));
            // Combine adds one '/' only when the first part lacks it.
            Assert.Equal("/a/x", UnixPath.Combine("/a/", "x"));
            Assert.Equal("/a/x", UnixPath.Combine("/a", "x"));
            // A rooted second part replaces the first.
            Assert.Equal("/x", UnixPath.Combine("/a", "/x"));
            // An empty first part gives the second part unchanged, with no leading '/'.
            Assert.Equal("x", UnixPath.Combine("", "x"));
            Assert.Equal("x.txt", UnixPath.GetFileName("/a/x.txt"));
            // A folder string, ending in '/', has an empty file name.
            Assert.Equal("", UnixPath.GetFileName("/a/"));
            Assert.Equal("/a", UnixPath.GetDirectoryName("/a/x.txt"));
            // The directory of a top-level key is '/' itself.
            Assert.Equal("/", UnixPath.GetDirectoryName("/x"));
            Assert.Equal("/a/", UnixPath.GetParentPath("/a/b/"));
            Assert.Equal("/", UnixPath.GetParentPath("/a/"));
            Assert.Equal("b", UnixPath.GetFolderName("/a/b/"));
            // A base that is a file resolves against its directory; a base ending in '/' resolves
            // against itself.
            Assert.Equal("/a/y.txt", UnixPath.GetAbsolutePath("/a/x.txt", "y.txt"));
            // '..' climbs one level from /a/b/ to /a/, while '.' stays put.
            Assert.Equal("/a/c/", UnixPath.GetAbsolutePath("/a/b/", "../c/"));
            Assert.Equal("/a/b/c", UnixPath.GetAbsolutePath("/a/b/", "./c"));
            Assert.Equal("/c", UnixPath.GetAbsolutePath("/a/b/", "/c"));
            // PrefixPath adds the leading '/'.
            Assert.Equal("/a/b", UnixPath.PrefixPath("a/b"));
            Assert.Equal("a\\b\\", UnixPath.ToWindowsPath("a/b/"));
        }

        [Fact]
        public void WindowsPath_KeyAndLocalPathRules()
        {
            Assert.Equal("logs\\a.txt", WindowsPath.Combine("logs\\", "a.txt"));
            Assert.Equal("logs\\a.txt", WindowsPath.Combine("logs", "a.txt"));
            Assert.Equal("a.txt", WindowsPath.Combine("", "a.txt"));
            // An empty second part returns the first unchanged, with no separator added.
            Assert.Equal("logs", WindowsPath.Combine("logs", ""));
            Assert.True(WindowsPath.IsPathRooted("C:\\a"));
            // A leading '/' counts as rooted, like a drive letter.
            Assert.True(WindowsPath.IsPathRooted("/tmp"));
            Assert.False(WindowsPath.IsPathRooted("a\\b"));
            Assert.True(WindowsPath.IsFolderString("a/"));
            // The directory is cut at the final backslash; the earlier '/' characters are kept as
            // they are.
            Assert.Equal("/tmp/x", WindowsPath.GetDirectoryName("/tmp/x\\a.txt"));
            Assert.Equal("a/b/", WindowsPath.ToUnixPath("a\\b\\"));

            // Paths starting \\?\ or \\.\ count as legacy Win32 long paths.
            Assert.True(WindowsPath.isLegacyWin32StyleLongPath("\\\\?\\C:\\a"));
            Assert.True(WindowsPath.isLegacyWin32StyleLongPath("\\\\.\\COM1"));
            Assert.True(WindowsPath.isUncPath("\\\\server\\share"));
            Assert.False(WindowsPath.isUncPath("/tmp/a"));
            // Reserved device names are found in the last segment whatever their case or
            // extension, while console.txt is not one.
            Assert.True(WindowsPath.isReservedDeviceName("/tmp/nul.txt"));
            Assert.True(WindowsPath.isReservedDeviceName("C:\\a\\COM9"));
            Assert.False(WindowsPath.isReservedDeviceName("/tmp/console.txt"));
            // A directory segment of the God-mode form anywhere in the path is detected; a braced
            // segment not in that form is not.
            Assert.True(WindowsPath.isIncludedGodModeDirectory("/tmp/God.{ED7BA470-8E54-465E-825C-99712043E01C}/a"));
            Assert.False(WindowsPath.isIncludedGodModeDirectory("/tmp/{not-a-clsid}/a"));
        }
    }
}
