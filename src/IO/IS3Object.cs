/*
 * Contract for a path-addressed S3 object. It gives metadata, reading and writing content as a
 * string or raw bytes, copy, move and delete, creating and looking up other objects, enumeration
 * and download to a local path.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace CaoProv.Amazon.AWSS3.IO
{
    public interface IS3Object
    {
        string S3Objectkey { get; }
        string Name { get; }
        string ParentFullName { get; }
        string FullName { get; }
        int Size { get; }
        DateTime LastWriteTime { get; }
        bool Exists { get; }
        void CopyTo(string s3Path, bool overwrite);
        void MoveTo(string s3Path, bool overwrite);
        void Delete(bool recursive);
        string GetString();
        byte[] GetRawData();
        void SetString(string value);
        void SetRawData(byte[] value);
        IS3Object Create(string s3ObjectName, global::Amazon.S3.IO.FileSystemType type);
        IS3Object GetS3Object(string s3Path);
        /// <summary>
        /// SearchOption picks the top level only or all levels below it.
        /// </summary>
        IEnumerable<IS3Object> EnumerateS3Objects(string searchPattern, SearchOption searchOption, string pathAbsolute = "");
        void Download(string localPath, bool overwrite);

    }
}
