using System.Collections.Generic;
using System.Linq;

namespace System.IO
{
    /// <summary>
    /// Bucket paths: separator '/', a folder path ends with '/', the bucket root is "/".
    /// </summary>
    public static class UnixPath
    {
        public const char DirectorySeparatorChar = '/';

        public static bool IsFolderString(string path)
        {
            return path.EndsWith(DirectorySeparatorChar.ToString());
        }

        public static bool IsPathRooted(string path)
        {
            return path.StartsWith(DirectorySeparatorChar.ToString());
        }

        public static string AddEndSeparator(string path)
        {
            return IsFolderString(path) ? path : path + DirectorySeparatorChar;
        }

        public static string DelEndSeparator(string path)
        {
            return IsFolderString(path) ? path.Substring(0, path.Length - 1) : path;
        }

        /// <summary>
        /// path2 when it is rooted or path1 is empty; otherwise path2 joined under path1.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (IsPathRooted(path2) || string.IsNullOrEmpty(path1))
            {
                return path2;
            }
            return AddEndSeparator(path1) + path2;
        }

        /// <summary>
        /// The text after the last '/', "" for a folder path.
        /// </summary>
        public static string GetFileName(string path)
        {
            return path.Substring(path.LastIndexOf(DirectorySeparatorChar) + 1);
        }

        /// <summary>
        /// The text before the last '/', "/" for a child of the root.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            int index = path.LastIndexOf(DirectorySeparatorChar);
            if (index < 0)
            {
                return string.Empty;
            }
            return index == 0 ? DirectorySeparatorChar.ToString() : path.Substring(0, index);
        }

        /// <summary>
        /// The parent folder path, ending with '/': "/a/b/" gives "/a/".
        /// </summary>
        public static string GetParentPath(string path)
        {
            return AddEndSeparator(GetDirectoryName(DelEndSeparator(path)));
        }

        /// <summary>
        /// The last name of the path, a trailing '/' ignored: "/a/b/" gives "b".
        /// </summary>
        public static string GetFolderName(string path)
        {
            return GetFileName(DelEndSeparator(path));
        }

        /// <summary>
        /// Resolves path like a relative URL against basePath: against basePath itself when it is a
        /// folder path, against its folder otherwise, with "." and ".." resolved.
        /// </summary>
        public static string GetAbsolutePath(string basePath, string path)
        {
            if (IsPathRooted(path))
            {
                return path;
            }
            string baseFolder = IsFolderString(basePath) ? basePath : GetDirectoryName(basePath);
            List<string> names = baseFolder.Split(DirectorySeparatorChar).Where(o => o.Length > 0).ToList();
            string[] segments = path.Split(DirectorySeparatorChar);
            foreach (string segment in segments)
            {
                if (segment == "..")
                {
                    if (names.Count > 0)
                    {
                        names.RemoveAt(names.Count - 1);
                    }
                }
                else if (segment.Length > 0 && segment != ".")
                {
                    names.Add(segment);
                }
            }
            string last = segments[segments.Length - 1];
            string result = DirectorySeparatorChar + string.Join(DirectorySeparatorChar.ToString(), names);
            return (last.Length == 0 || last == "." || last == "..") ? AddEndSeparator(result) : result;
        }

        public static string PrefixPath(string path)
        {
            return IsPathRooted(path) ? path : DirectorySeparatorChar + path;
        }

        public static string ToWindowsPath(string path)
        {
            return path.Replace(DirectorySeparatorChar, WindowsPath.DirectorySeparatorChar);
        }
    }
}
